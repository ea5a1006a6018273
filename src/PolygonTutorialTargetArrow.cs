/*
 * Points a 3D arrow from the player toward the nearest target in a list that is still active, and
 * shows the arrow image only while no such target is on screen. Show caches each target's
 * components, and Update refreshes the arrow every frame while its object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PolygonTutorialTargetArrow : MonoBehaviour {
	/// <summary>
	/// Per-target cache built once in Show, so Refresh does no component lookups each frame;
	/// Renderer is the first one found on the target or its children.
	/// </summary>
	private class TargetInfo
    {
        public Transform Target;
        public GameObject GameObject;
        public Renderer Renderer;
        public MapActiveObject MapActiveObject;

        public TargetInfo(Transform target)
        {
            Target = target;
            GameObject = target.gameObject;
            Renderer = target.GetComponentInChildren<Renderer>();
            MapActiveObject = target.GetComponent<MapActiveObject>();
        }
    }

    [SerializeField] private RawImage image;
    [SerializeField] private Transform arrow;
    [SerializeField] private Transform arrowBase;

    private bool active;
    private TargetInfo[] targets;
    private Transform cameraTransform;

    public void Show(Transform[] targets)
    {
        this.targets = new TargetInfo[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            this.targets[i] = new TargetInfo(targets[i]);
        }

        cameraTransform = StaticController.Camera.transform;

        // Refreshed before activation, so the first frame shown already points the right way.
        Refresh();
        gameObject.SetActive(true);

        active = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (active)
            Refresh();
    }

    private void Refresh()
    {
        if (targets == null || targets.Length == 0)
        {
            return;
        }

        Transform target = null;
        float minDistance = float.MaxValue;
        bool inCamera = false;

        for (int i = 0; i < targets.Length; i++)
        {
            // Targets whose object is inactive are skipped, as are ones whose MapActiveObject
            // reports inactive; a target without a MapActiveObject counts as active.
            if (!targets[i].GameObject.activeInHierarchy || targets[i].MapActiveObject != null && !targets[i].MapActiveObject.isActive)
            {
                continue;
            }

            var delta = targets[i].Target.position - cameraTransform.position;

            // Any one visible target that counts, not only the nearest, hides the image.
            if (targets[i].Renderer.isVisible)
            {
                inCamera = true;
            }

            // Squared distance ranks targets the same way as distance, without a square root.
            var distance = delta.sqrMagnitude;

            if (distance < minDistance)
            {
                target = targets[i].Target;
                minDistance = distance;
            }
        }

        image.enabled = target != null && !inCamera;
        // The arrow's base sits at the player's center and faces the player's forward direction,
        // and the arrow turns toward the chosen target.
        arrowBase.position = WorldController.PlayerMachine.center;
        arrowBase.forward = WorldController.PlayerMachine.CenterTransform.forward;
        arrow.transform.LookAt(target);
    }

}
