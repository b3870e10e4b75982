using UnityEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// Drives a Robot through its own methods: when the current action is done it hunts a role,
    /// else a prop, else wanders.
    /// </summary>
    public class AiController : MonoBehaviour
    {
        private Robot _robot;

        private void Awake()
        {
            _robot = GetComponent<Robot>();
        }

        private void Update()
        {
            if (!SceneMgr.Instance.IsCanMove || CommonData.IsGameOver || _robot.IsDead)
                return;
            bool isWandering = _robot.TrTarget == null;
            if (_robot.IsFinishFollowAction() || _robot.IsDestination() ||
                (!isWandering && _robot.IsTargetDead()) || (isWandering && _robot.IsInBoundary()))
            {
                _robot.TrTarget = _robot.GetNearestRole() ?? _robot.GetNearestProp();
                if (_robot.TrTarget == null)
                    _robot.RandomWalk();
            }
            _robot.Move();
        }
    }
}
