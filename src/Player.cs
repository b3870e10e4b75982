using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// The role the user steers with the input axes; its death ends the game.
    /// </summary>
    public class Player : BaseRole
    {
        protected override void Awake()
        {
            base.Awake();
            // Each SpeedLevel adds 10%, as RoleInfo applies ExpLevel.
            MoveSpeed *= CommonData.SpeedLevel * 0.1f + 1;
        }

        protected override void Update()
        {
            if (!SceneMgr.Instance.IsCanMove ||
                CommonData.IsGameOver ||
                IsDead) return;
            base.Update();
            Vector3 forward = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            if (forward.magnitude <= 0)
                return;
            transform.Translate(forward.normalized * Time.deltaTime * MoveSpeed, Space.World);
            TrBlackImg.localEulerAngles = new Vector3(90, forward.Angle360(forward.x, forward.z), 0);
            LimitMoveRange();
        }

        protected override void Dead()
        {
            base.Dead();
            SceneMgr.Instance.GameOver();
        }
    }
}
