using UnityEngine;
using UnityEngine.UI;

namespace FightUI
{
    /// <summary>
    /// The battle's controls over the player's tank: the move stick, the machinegun (held) and main gun
    /// buttons, the binoculars (sniper zoom), pause, the top panel and the camera. The auto-target lock
    /// steers the player's shots; PlayerReInit brings the player's tank back at a respawn.
    /// </summary>
    public class FightUi : MonoBehaviour
    {
        public Image MachinegunShot;
        public Image SpecialShot;
        public Image BinocularsButton;
        public Image PauseButton;
        public MoveControl MoveControl;
        public CameraControl CameraControll;
        public TopPanel TopPanel;
        public AutoTargetController AutoTargetController;

        TankController _player;
        WeaponController _weapons;
        bool _machinegun;

        public void Init(TankController player)
        {
            _player = player;
            _weapons = player.GetComponent<WeaponController>();
            AutoTargetController.SetTargettingTransform(player.TargettingTransform, Constants.AUTOTARGET_DISTANCE);
            CameraControll.Init(player);
        }

        public void PlayerReInit()
        {
            MoveControl.Direction = Vector2.zero;
            _machinegun = false;
            _player.Init(StaticData.PlayerParams, StaticData.Technologies[StaticData.PlayerParams.TankID], () => MoveControl.Direction, false, 1f, 1f);
            AutoTargetController.ResetTarget();
        }

        void Update()
        {
            if (_player == null || !_player.isActive)
                return;
            AutoTargetController.CheckPlayerTarget(AutoTargetController.PlayerCurrentTarget == null);
            _weapons.Target = AutoTargetController.PlayerCurrentTarget;
            _weapons.SniperState = CameraControll.ZoomIsActive;
            if (_machinegun)
                _weapons.ShotMachinegun(_player.DamageKoef);
        }

        // The main gun button.
        public void Shot()
        {
            _weapons.ShotSpecial(_player.DamageKoef);
        }

        // The machinegun fires while its button is held.
        public void Machinegun(bool pressed)
        {
            _machinegun = pressed;
        }

        public void Binoculars()
        {
            CameraControll.Zoom(!CameraControll.ZoomIsActive);
        }

        public void Pause()
        {
            PauseWindow.Show(GameController.instance);
        }

        // The controls go; the scoreboard and messages stay.
        public void Hide()
        {
            foreach (var control in new Component[] { MachinegunShot, SpecialShot, BinocularsButton, PauseButton, MoveControl, CameraControll, TopPanel })
                control.gameObject.SetActive(false);
        }
    }
}
