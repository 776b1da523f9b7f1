// Stand-in for UnityEngine.Terrain and TerrainData: a flat terrain with texture weights (alphamaps).
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }

        public static Terrain activeTerrain
        {
            get { foreach (Terrain t in Engine.LiveComponents<Terrain>()) return t; return null; }
        }

        public Vector3 GetPosition() => transform.position;
    }

    public sealed class TerrainData : Object
    {
        public Vector3 size { get; set; }
        float[,,] _maps = new float[512, 512, 0];

        public int alphamapResolution
        {
            get => _maps.GetLength(0);
            set => _maps = new float[value, value, alphamapLayers];
        }
        public int alphamapWidth => alphamapResolution;
        public int alphamapHeight => alphamapResolution;
        public int alphamapLayers => _maps.GetLength(2);

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var m = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++) m[j, i, l] = _maps[y + j, x + i, l];
            return m;
        }

        // A map with another number of layers changes the layer count (Unity takes it from the terrain layers).
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int layers = map.GetLength(2);
            if (layers != alphamapLayers) _maps = new float[alphamapResolution, alphamapResolution, layers];
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < layers; l++) _maps[y + j, x + i, l] = map[j, i, l];
        }
    }
}
