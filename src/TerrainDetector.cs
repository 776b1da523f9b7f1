using UnityEngine;

/// <summary>
/// Tells which texture layer of the active terrain weighs most at a world position, so footsteps
/// can sound like grass, dirt or stone.
/// </summary>
public class TerrainDetector {
    public int GetActiveTerrainTextureIdx(Vector3 position) {
        var terrain = Terrain.activeTerrain;
        if (!terrain) {
            return 0;
        }

        // World position to alphamap cell, clamped to the map's edges.
        var data = terrain.terrainData;
        var local = position - terrain.GetPosition();
        int x = Mathf.Clamp((int)(local.x / data.size.x * data.alphamapWidth), 0, data.alphamapWidth - 1);
        int z = Mathf.Clamp((int)(local.z / data.size.z * data.alphamapHeight), 0, data.alphamapHeight - 1);
        var weights = data.GetAlphamaps(x, z, 1, 1);

        var best = 0;
        for (var i = 1; i < data.alphamapLayers; i++) {
            if (weights[0, 0, i] > weights[0, 0, best]) {
                best = i;
            }
        }

        return best;
    }
}
