/*
 * Scrolls a material's texture offset by MoveSpeed every physics step, and switches itself off
 * when no material is set.
 */
using UnityEngine;

public class MaterialOffsetMove : MonoBehaviour
{
    public Material Material;
    public Vector2 MoveSpeed = Vector2.zero;

    private void Awake()
    {
        if(Material == null)
        {
            enabled = false;
            return;
        }
    }

    private void FixedUpdate()
    {
        Material.mainTextureOffset += MoveSpeed;
    }
}
