/*
 * A pooled pickup that Show places and, when dropped, gives a box collider and a gravity-driven
 * rigidbody. On touching ground, both physics components are destroyed so the item rests in place.
 * Hide deactivates it and prunes the controller's active list.
 */
using UnityEngine;

public class CollectableItem : MonoBehaviour
{
    public float Value;
    public CollectableType Type;

    public enum CollectableType
    {
        Money,
        Health,
        Diamond,
        Fuel,
    }

    protected Rigidbody _rigidbody;
    protected BoxCollider _boxCollider;

    public void Show(Vector3 position, float value, bool drop = true, Vector3 velocity = new Vector3())
    {
        Value = value;
        transform.position = position;
        transform.eulerAngles = Vector3.zero;
        gameObject.SetActive(true);
        // Physics is only added when no rigidbody is present, so a repeated Show on an item that
        // is still falling keeps its current rigidbody and ignores the new velocity.
        if (drop && _rigidbody == null)
        {
            if (_boxCollider == null)
            {
                _boxCollider = gameObject.AddComponent<BoxCollider>();
            }
            _rigidbody = gameObject.AddComponent<Rigidbody>();
            _rigidbody.useGravity = true;
            _rigidbody.freezeRotation = true;
            if (velocity != new Vector3())
            {
                _rigidbody.velocity = velocity;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (WorldController.IsGroundCollider(collision.collider))
        {
            if (_rigidbody != null)
            {
                Destroy(_rigidbody);
            }
            if (_boxCollider != null)
            {
                Destroy(_boxCollider);
            }
        }
        else
        {
            // Hitting anything other than ground pushes the item away from a point jittered
            // slightly around and below the contact, with the force scaled by its mass.
            Vector3 contactPointPosition = collision.contacts[0].point
                + new Vector3(Random.Range(-0.2f, 0.2f), -0.1f, Random.Range(-0.2f, 0.2f));
            _rigidbody.AddExplosionForce(_rigidbody.mass * 500f, contactPointPosition, 10f);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        CollectableItemsController.RefreshActiveItems();
    }
}
