/*
 * Empty component with no members.
 */
using UnityEngine;

namespace MiniGames.AnimalChecker
{
    public class Test: MonoBehaviour
    {
    }
}
