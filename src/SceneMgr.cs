/*
 * Singleton that owns both scenes and the round's lifecycle. Awake instantiates the GameScenes
 * prefab, attaches PlayScene and MainScene to its children and fills the static prefab tables. The
 * menu then moves through GameStart, GameOver, GoBackMenu and GameContinue, each switching which
 * scene object is active and resetting shared CommonData flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    public class SceneMgr : UnitySingleton<SceneMgr>
    {
        public static Dictionary<int, GameObject> CardPrefabs = new Dictionary<int, GameObject>();
        public static Dictionary<int, GameObject> AnimalPrefabs = new Dictionary<int, GameObject>();
        public static List<GameObject> PropPrefabs = new List<GameObject>();
        public PlayScene PlayScene;
        public MainScene MainScene;
        public Transform TrChooseRole;
        /// <summary>
        /// GameStart sets this to false, and PlayScene, Robot and other movers stay idle until it
        /// becomes true.
        /// </summary>
        public bool IsCanMove = false;
        public string RoleName = "玩家";
        public int GameMode = 1;
        
        protected override void Awake()
        {
            base.Awake();
            // The scene objects looked up below must exist as children of this prefab.
            UnityExtend.CreateLocalChildByPrefab(gameObject, SResources.Load<GameObject>("Prefabs/GameScenes"));
            PlayScene = UnityExtend.GetChildByName(gameObject, "PlayScene").AddComponent<PlayScene>();
            MainScene = UnityExtend.GetChildByName(gameObject, "MainScene").AddComponent<MainScene>();
            TrChooseRole = UnityExtend.GetChildByName(transform, "TrChooseRole");
            // The play scene starts hidden and the menu visible.
            PlayScene.gameObject.SetActive(false);
            MainScene.gameObject.SetActive(true);
           
            // Keys 0 to 6 must match the animal ids used as role Numbers and drawn by
            // Random.Range(0, 7) in PlayScene.
            for (int i = 0; i < 7; i++)
            {
                GameObject cardObj = SResources.Load<GameObject>("Prefabs/Cards/Card_" + i);
                CardPrefabs.Add(i,cardObj);
            }
            for (int i = 0; i < 7; i++)
            {
                GameObject animalObj = SResources.Load<GameObject>("Prefabs/Animals/Role_" + i);
                AnimalPrefabs.Add(i, animalObj);
            }
            for (int i = 0; i < 6; i++)
            {
                GameObject propObj = SResources.Load<GameObject>("Prefabs/Prop/Prop_" + i);
                PropPrefabs.Add(propObj);
            }
        }
        
        
        public SceneMgr Init()
        {
            SceneManager.LoadScene("main");
            return this;
        }
        
        public void GameStart(int[] arr)
        {
            Log.Warning("开始游戏...");
            // arr carries three upgrade levels in fixed order: gold, speed, then experience.
            // Experience feeds the player's multiplier in RoleInfo.AddExp.
            CommonData.GoldLevel = arr[0];
            CommonData.SpeedLevel = arr[1];
            CommonData.ExpLevel = arr[2];
            IsCanMove = false;
            CommonData.IsGameOver = false;
            PlayScene.gameObject.SetActive(true);
            MainScene.gameObject.SetActive(false);
            // Runs after the flags are reset and the object is active, so the round begins in a
            // not-over state.
            PlayScene.GameStart();
        }
        
        public void GameOver()
        {
            Log.Warning("游戏结束...");
            CommonData.IsGameOver = true;
            // Detaches the camera from the player it was following.
            PlayScene.FollowCamera.ResetParent();
        }
        
        public void GoBackMenu()
        {
            // Tears down the round's props, pool and locks before the menu is shown again.
            PlayScene.Clear();
            PlayScene.gameObject.SetActive(false);
            MainScene.gameObject.SetActive(true);
        }

        public void GameContinue(int[] arr)
        {
            // Clears the previous round before starting the next one with the new upgrade levels.
            PlayScene.Clear();
            GameStart(arr);
        }
        public void ChangeAnimal(int id)
        {
            // Assumes the preview holder already has a child; GetChild(0) throws if it does not.
            Destroy(TrChooseRole.GetChild(0).gameObject);
            GameObject role = UnityExtend.CreateLocalChildByPrefab(TrChooseRole.gameObject, AnimalPrefabs[id]);
            role.transform.localScale = Vector3.one * 1.5f;
            // PlayScene.LoadPlayers reads this id to spawn the player's animal.
            CommonData.CurAnimalId = id;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
