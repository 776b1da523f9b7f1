/*
 * Gives this object's material a random opaque colour on each interaction.
 */
using FPSCharacterController.Scrips;
using UnityEngine;

public class ColorChanger : Interactible
{
    Material mat;
    
    public void Start()
    {
        // Reading material gives this renderer its own instance, so recolouring leaves objects
        // sharing the asset unchanged.
        mat = GetComponent<MeshRenderer>().material;
    }
    
    public override void Interact(PlayerInteraction act)
    {
        mat.color = new Color(Random.value, Random.value, Random.value);
        // change rgb values of shaders color property 
    }

    public override string GetDescription(PlayerInteraction ac)
    {
        return "Change to a random colour";
    }
}
