using UnityEngine;
using UnityEngine.UI;

namespace FightUI
{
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
        public void PlayerReInit() { }
        public void Hide() { }
    }
}
