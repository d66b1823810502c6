/*
 * On each 2D collision, spawns a copy of the particle prefab at the first contact point with no
 * rotation, and destroys that copy half a second later.
 */
using UnityEngine;

public class ColliderParticles : MonoBehaviour
{

    public GameObject particleSystemPrefab;

    void OnCollisionEnter2D(Collision2D col)
    {
        ContactPoint2D[] contacts = new ContactPoint2D[col.contacts.Length];
        col.GetContacts(contacts);

        if (contacts.Length > 0)
        {
            GameObject newParticles = GameObject.Instantiate(particleSystemPrefab, contacts[0].point, Quaternion.identity);
            Destroy(newParticles, 0.5f);
        }
    }
}
