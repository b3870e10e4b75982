/*
 * Empty component that SceneMgr attaches to the menu scene object and switches on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    public class MainScene : MonoBehaviour
    {
    }
}
