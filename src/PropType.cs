using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// Distinguishes the two kinds of collectible spawned on the field.
    /// </summary>
    public enum PropType
    {
        Food,
        Card
    }
}
