using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// A food or a card on the field; an eaten prop comes back three seconds later.
    /// </summary>
    public class Prop : MonoBehaviour
    {
        public PropType Type;
        public int Number;
        public bool IsDead;

        private void Awake()
        {
            gameObject.tag = "Prop";
        }

        public void Dead()
        {
            IsDead = true;
            gameObject.SetActive(false);
            // The timer runs on the spawner, which stays active while this prop is hidden.
            transform.parent.gameObject.Invoke(3, () =>
            {
                IsDead = false;
                transform.localPosition = PropSpawner.RandomPosition(0);
                gameObject.SetActive(true);
            });
        }
    }
}
