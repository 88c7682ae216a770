/*
 * On any collision with an object carrying an Animator, fires its "Hit" trigger and plays impact
 * particles aimed along the first contact's normal.
 */
using UnityEngine;

public class CrystalCollisionWithRobot : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _impactParticles;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.TryGetComponent(out Animator animator))
        {
            animator.SetTrigger("Hit");
            _impactParticles.transform.LookAt(collision.contacts[0].point + collision.contacts[0].normal);
            _impactParticles.Play();
        }
    }
}
