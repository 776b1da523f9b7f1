/*
 * Boat that ends the game. Once the inventory meets interactionRequirements, interacting takes
 * those items, parents the player holder to the boat, starts the motor sound and switches the UI
 * to credits. After waitUntilStart seconds a coroutine starts the sunset, the credits and
 * GameController's credit scene, and Update then moves the boat away.
 */
using System.Collections;
using FPSCharacterController.Scrips;
using Inventory;
using UI;
using UnityEngine;

public class HandleBoat : Interactible
{
    [SerializeField] private SkyboxController skyboxController;

    [SerializeField] private float boatSpeed;

    [SerializeField] private int waitUntilStart;
    
    private AudioSource _motorSound;

    private bool _activated;
    private Vector3 _startPos;

    [SerializeField] private ItemRequirement[] interactionRequirements;

    /// <summary>
    /// End point 10000 units along +x from the start, in the parent's space.
    /// </summary>
    private Vector3 _endPos;

    private float _progress;

    // Start is called before the first frame update
    void Start()
    {
        _motorSound = GetComponent<AudioSource>();
        _startPos = transform.localPosition;
        _endPos = transform.localPosition + Vector3.right * 10000f;
        Requirements = interactionRequirements;
    }

    // Update is called once per frame
    void Update()
    {
        // _progress grows by boatSpeed per second, so the trip takes 1/boatSpeed seconds (100 s at
        // 0.01) and stops once it reaches 1.
        if (_activated && _progress < 1f)
        {
            transform.localPosition = Vector3.Lerp(_startPos, _endPos, _progress);
            _progress += Time.deltaTime * boatSpeed;
        }
    }

    private void ActivateBoatMotor()
    {
        _motorSound.Play();
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(waitUntilStart);
        skyboxController.ActivateSunset();
        _activated = true;
        UIController.StartCredits();
        GameController.StartCreditScene();
    }

    public override string GetDescription(PlayerInteraction interaction)
    {
        if (!interaction.inv.Meets(interactionRequirements))
        {
            return "You're not quite ready to leave the island yet!";
        }

        return "Hop on board";
    }


    public override bool ShowDeny(PlayerInteraction interaction)
    {
        return !CanInteract(interaction);
    }

    public override bool ShowRequirements(PlayerInteraction interaction)
    {
        return false;
    }

    public override bool ShowTip(PlayerInteraction interaction)
    {
        // The tip is hidden once the credits state is active.
        return !UIController.inFunctionalCreditsState;
    }

    public override void Interact(PlayerInteraction interaction)
    {
        interaction.inv.Remove(interactionRequirements);
        // Walks four parents up from the interaction object and takes that object's second child
        // as the player holder. Reparenting it lets the player ride along, placed 2 units above
        // the boat.
        Transform playerHolder = interaction.transform.parent.parent.parent.parent.GetChild(1);
        playerHolder.SetParent(transform);
        playerHolder.position = transform.position + Vector3.up * 2f;
        
        UIController.ActivateCreditsState();

        ActivateBoatMotor();
    }
}
