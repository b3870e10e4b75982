using UnityEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// The camera rig under PlayScene: follows the player as its child at the rig's first local
    /// offset, and goes back under PlayScene when the game ends or is cleared.
    /// </summary>
    public class FollowCamera : MonoBehaviour
    {
        private Transform _parent;
        private Vector3 _localPosition;

        private void Awake()
        {
            _parent = transform.parent;
            _localPosition = transform.localPosition;
        }

        public void SetParent(Transform role)
        {
            transform.SetParent(role, false);
            transform.localPosition = _localPosition;
        }

        public void ResetParent()
        {
            transform.SetParent(_parent);
        }

        public void DefaultSetting()
        {
            SetParent(_parent);
        }
    }
}
