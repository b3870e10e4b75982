using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// Attached to the MainScene child by SceneMgr and toggled against PlayScene.
    /// </summary>
    public class MainScene : MonoBehaviour
    {
    }
}
