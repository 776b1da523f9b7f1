/*
 * Applies weapon recoil as a local rotation. RecoilFire adds a kick to a target rotation, using
 * aim-down-sights or hip values, with a fixed X and random Y and Z within ± the configured range.
 * Update eases the target back to zero and the current rotation toward the target. Start scales
 * all recoil values by a difficulty factor when the game starts.
 */
using System;
using UnityEngine;

public class ProceduralRecoil : MonoBehaviour {
    [SerializeField]
    private AimDownSights aimDownSights;

    private Vector3 _currentRotation;
    private Vector3 _targetRotation;
    [SerializeField]
    private float recoilX;

    [SerializeField]
    private float recoilY;

    [SerializeField]
    private float recoilZ;

    [SerializeField]
    private float aimRecoilX;

    [SerializeField]
    private float aimRecoilY;

    [SerializeField]
    private float aimRecoilZ;

    [SerializeField]
    private float snappiness;

    [SerializeField]
    private float returnSpeed;

    private void Start() {
        // Multiplies all six values by the same difficulty factor, and does so again each time the
        // event fires.
        GameController.OnGameStarted += difficulty => {
            recoilX *= GameController.WeaponStats.Recoil[(int)difficulty];
            recoilY *= GameController.WeaponStats.Recoil[(int)difficulty];
            recoilZ *= GameController.WeaponStats.Recoil[(int)difficulty];   
            
            aimRecoilX *= GameController.WeaponStats.Recoil[(int)difficulty];
            aimRecoilY *= GameController.WeaponStats.Recoil[(int)difficulty];
            aimRecoilZ *= GameController.WeaponStats.Recoil[(int)difficulty];
        };
    }

    private void Update() {
        // Two stages: the target decays at returnSpeed while the current rotation chases it at
        // snappiness, giving a quick kick and a slower return.
        _targetRotation = Vector3.Lerp(_targetRotation, Vector3.zero, returnSpeed * Time.deltaTime);
        _currentRotation = Vector3.Slerp(_currentRotation, _targetRotation, snappiness * Time.deltaTime);
        transform.localRotation = Quaternion.Euler(_currentRotation);
    }

    public void RecoilFire() {
        if (aimDownSights.isADS) {
            _targetRotation += new Vector3(aimRecoilX, UnityEngine.Random.Range(-aimRecoilY, aimRecoilY),
                UnityEngine.Random.Range(-aimRecoilZ, aimRecoilZ));
        } else {
            _targetRotation += new Vector3(recoilX, UnityEngine.Random.Range(-recoilY, recoilY),
                UnityEngine.Random.Range(-recoilZ, recoilZ));
        }
    }
}
