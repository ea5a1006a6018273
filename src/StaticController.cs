/*
 * Creates, once per run, a persistent holder object plus the camera, level loader and explosion,
 * bullet and collectable controllers from Resources prefabs, and exposes them as static members.
 * Load must run before any other member, because the rest read these statics. The loaded
 * controllers are parented under the holder. ReturnCamera and PlaceCamera move the camera between
 * the holder and an anchor in the scene.
 */
using UnityEngine;

public class StaticController: MonoBehaviour
{
    static StaticController _instance;

    public static Camera Camera { get; private set; }
    public static AmplifyColorEffect CameraColorCorrection { get; private set; }
    public static UnityStandardAssets.ImageEffects.BlurOptimized CameraBlur { get; private set; }

    public static ExplosionController ExplosionController;
    public static BulletController BulletController;
    public static CollectableItemsController CollectableItemsController;
    public static LoadLevel LoadLevel;

    /// <summary>
    /// Each piece is created only if its static is null, so repeated calls add nothing. The holder
    /// is created first because the other pieces are parented to it and are kept across scene loads
    /// along with it.
    /// </summary>
    public static void Load()
    {

        if (_instance == null)
        {
            _instance = (Instantiate(Resources.Load("Prefab/Game/StaticController")) as GameObject).GetComponent<StaticController>();
            DontDestroyOnLoad(_instance.gameObject);
        }
        if (LoadLevel == null)
        {
            LoadLevel = (Instantiate(Resources.Load("Prefab/LoadLevel")) as GameObject).GetComponent<LoadLevel>();
            LoadLevel.transform.parent = _instance.transform;
        }
        if (Camera == null)
        {
            // The camera's effect components are cached here, then the camera is put back under
            // the holder in its default state.
            Camera = (Instantiate(Resources.Load("Prefab/Camera")) as GameObject).GetComponent<Camera>();
            CameraColorCorrection = Camera.GetComponent<AmplifyColorEffect>();
            CameraBlur = Camera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
            ReturnCamera();
        }
        if (ExplosionController == null)
        {
            ExplosionController = (Instantiate(Resources.Load("Prefab/Game/ExplosionController")) as GameObject).GetComponent<ExplosionController>();
            ExplosionController.transform.parent = _instance.transform;
            ExplosionController.Load();
        }
        if (BulletController == null)
        {
            BulletController = (Instantiate(Resources.Load("Prefab/Game/BulletController")) as GameObject).GetComponent<BulletController>();
            BulletController.transform.parent = _instance.transform;
            BulletController.Load();
        }
        if (CollectableItemsController == null)
        {
            CollectableItemsController = (Instantiate(Resources.Load("Prefab/Game/CollectableItemsController")) as GameObject).GetComponent<CollectableItemsController>();
            CollectableItemsController.transform.parent = _instance.transform;
            CollectableItemsController.Load();
        }
    }

    /// <summary>
    /// Reparents the camera under the holder, sets its field of view to 75, and turns blur off with
    /// a size of 0. Blur is optional and is skipped when the camera has none.
    /// </summary>
    public static void ReturnCamera()
    {
        Camera.transform.parent = _instance.transform;
        Camera.fieldOfView = 75;
        if (CameraBlur != null)
        {
            CameraBlur.blurSize = 0;
            CameraBlur.enabled = false;
        }
    }

    /// <summary>
    /// Mounts the camera on the given transform at zero local offset and rotation, activates it,
    /// turns off blur, and sets or clears the color lookup texture.
    /// </summary>
    public static void PlaceCamera(Transform position, Texture2D colorCorrect = null)
    {
        if (CameraBlur != null)
        {
            CameraBlur.blurSize = 0;
            CameraBlur.enabled = false;
        }
        Transform cameraTransform = Camera.transform;

        cameraTransform.parent = position;
        cameraTransform.localPosition = Vector3.zero;
        cameraTransform.localEulerAngles = Vector3.zero;
        Camera.gameObject.SetActive(true);
        SetColorCorrection(colorCorrect);
    }

    /// <summary>
    /// A null texture clears the lookup texture, so a scene without its own correction does not
    /// keep the previous one.
    /// </summary>
    private static void SetColorCorrection(Texture2D colorCorrect)
    {
        if (colorCorrect == null)
        {
            CameraColorCorrection.LutTexture = null;
            return;
        }

        CameraColorCorrection.LutTexture = colorCorrect;

    }

    /// <summary>
    /// Hides the explosion, bullet and collectable controllers, which must already exist from Load.
    /// </summary>
    public static void Hide()
    {
        ExplosionController.Hide();
        BulletController.Hide();
        CollectableItemsController.Hide();
    }

}
