/*
 * World-space health bar that turns to face the PlayerCam object each frame and eases its fill
 * toward curHealth / maxHealth; 30 of 120 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{

   [SerializeField] private Image sprite;
   [SerializeField] private float reducingSpeed = 2f;

   private float _target = 1f;

   private GameObject _camera;

   private void Start()
   {
      _camera = GameObject.Find("PlayerCam");
   }

   public void UpdateHealthbar(float maxHealth, float curHealth)
   {
      _target = curHealth / maxHealth;
   }

   private void Update()
   {
      transform.LookAt(_camera.transform);
      sprite.fillAmount = Mathf.Lerp(sprite.fillAmount, _target, Time.deltaTime * reducingSpeed);
   }
}
