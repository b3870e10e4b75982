/*
 * Runs one round of play: GameStart builds a grid of spawn points, places the player and the
 * robots from PlayerPool on separate points, then spawns food and card props into a static list
 * that GetNearProps scans. LimitDistance, the prop list and LockList are static, so Robot and
 * other code read them without a PlayScene reference. SceneMgr activates this object before
 * calling GameStart, and calls Clear before going back to the menu or starting again. Clear
 * depends on GameStart having run, because LockList and the spawn list are created there.
 */
using System;
using System.Collections.Generic;
using MiniGames.AnimalChecker;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

namespace  MiniGames.AnimalChecker
{
    public class PlayScene: MonoBehaviour
    {
        /// <summary>
        /// Half-width of the square play area. It stays 0 until GameStart sets it to 20, and while
        /// it is 0 GetNearProps returns nothing.
        /// </summary>
        public static float LimitDistance = 0;
        private static List<Prop> _props= new List<Prop>();
        
        public GameObject PropsObj;
        public Transform TrPlayer;
        public static FollowCamera FollowCamera;
        public int RobotCount;
        private List<Vector3> _roleSpawnPositions;
        private DateTime _curTime;
        private float _reduceSize = 0;
        public FoodSpawner FoodSpawner;
        public CardSpawner CardSpawner;
        private readonly float limitSpawnerDis = 21;
        private List<string> robotNameList = new List<string>();
        /// <summary>
        /// Targets already claimed by robots. Robot skips any transform listed here and drops the
        /// oldest entry beyond 30.
        /// </summary>
        public static  List<Transform> LockList;

        private void Awake()
        {
            RobotCount = 19;
            SceneMgr.Instance.PlayScene = this;
            FollowCamera = UnityExtend.GetChildByName(gameObject, "FollowCamera").AddComponent<FollowCamera>();
            robotNameList = ConfigMgr.InitRobotNameList();
            TrPlayer = UnityExtend.CreateLocalEmptyChild(gameObject, "TrPlayers").transform;
            // Repeatedly runs PlayerPool.PlayerSortLevel for as long as this object lives, through
            // the engine's InvokeRepeating extension.
            this.gameObject.InvokeRepeating(1, 0.1f, PlayerPool.PlayerSortLevel);
        }

        private void Update()
        {
            if (CommonData.IsGameOver || !SceneMgr.Instance.IsCanMove)
                return;
        }
        
        public void GameStart()
        {
            // With dis 21 and spacing 6 this gives a 5 by 5 grid of 25 points. That is enough for
            // the player plus 19 robots, since each point is used only once.
            _roleSpawnPositions = InitPoints(limitSpawnerDis, 6);
            LockList = new List<Transform>();
            LimitDistance = 20;
            LoadPlayers();
            LoadProps();
            _curTime = DateTime.Now;
        }

        /// <summary>
        /// Keeps only active props that are closer than limitDis to tr and also lie strictly inside
        /// the ±LimitDistance square on both x and z.
        /// </summary>
        public static List<Prop> GetNearProps(Transform tr,float limitDis)
        {
            List<Prop> propList = new List<Prop>();
            foreach (Prop prop in _props)
            {
                if (prop.gameObject.activeInHierarchy)
                {
                    float distance = Vector3.Distance(tr.position, prop.transform.position);
                    if (distance < limitDis)
                    {
                        if (Math.Abs(prop.transform.position.x) < PlayScene.LimitDistance)
                        {
                            if (Math.Abs(prop.transform.position.z) < PlayScene.LimitDistance)
                            {
                                propList.Add(prop);
                            }
                        }
                    }
                }
            }
            return propList;
        }
        
        private void LoadPlayers()
        {
            int animalId = CommonData.CurAnimalId;
            // The player uses the animal chosen in the menu. This call passes false and is cast to
            // Player, while the robot call below passes true and is cast to Robot.
            var player = PlayerPool.LoadPlayer(TrPlayer, SceneMgr.AnimalPrefabs[animalId], false) as Player;
            if (player != null)
            {
                player.transform.position = GetRoleRandomPosition();
                player.AddRoleInfo(SceneMgr.Instance.RoleName);
                player.gameObject.name = "Player";
                // The camera is attached to the player's transform so it follows the player.
                FollowCamera.SetParent(player.transform);
                player.Number = animalId;
            }
            
            for (int i = 0; i < RobotCount; i++)
            {
                // Integer Range(0, 7) excludes 7, giving ids 0 to 6, which match the seven animal
                // prefabs SceneMgr loads. Number carries this id into Robot's prey rules.
                int ranId = UnityEngine.Random.Range(0, 7);
                var robot = PlayerPool.LoadPlayer(TrPlayer, SceneMgr.AnimalPrefabs[ranId], true) as Robot;
                if (robot != null)
                {
                    robot.transform.position = GetRoleRandomPosition();
                    string strName = ConfigMgr.GetRobotName(robotNameList);
                    robot.AddRoleInfo(strName);
                    robot.gameObject.name = "Robot:" + i;
                    robot.Number = ranId;
                    
                }
            }
        }

        private void LoadProps()
        {
            PropsObj = UnityExtend.CreateLocalEmptyChild(gameObject, "Props");
            // All spawned props sit under this container, lifted to y 0.2, so Clear can remove
            // them by destroying one object.
            PropsObj.transform.position = new Vector3(0,0.2f, 0);
       
            FoodSpawner = UnityExtend.CreateLocalEmptyChild(PropsObj, "FoodSpawner").AddComponent<FoodSpawner>();
            FoodSpawner.Spawn(SceneMgr.PropPrefabs);
            // Props from both spawners go into the static list that GetNearProps searches.
            _props.AddRange(FoodSpawner.Props);
            
            CardSpawner = UnityExtend.CreateLocalEmptyChild(PropsObj, "CardSpawner").AddComponent<CardSpawner>();
            CardSpawner.Spawn(SceneMgr.CardPrefabs);
            _props.AddRange(CardSpawner.Props);
        }
        
        /// <summary>
        /// Clear throws if GameStart never ran, because LockList and _roleSpawnPositions would
        /// still be null. After Clear, GameStart must run again before the next round.
        /// </summary>
        public void Clear()
        {
            Destroy(PropsObj);
            _props.Clear();
            PlayerPool.Clear();
            LockList.Clear();
            _roleSpawnPositions.Clear();
            FollowCamera.DefaultSetting();
        }

        /// <summary>
        /// 初始化范围
        /// </summary>
        /// <returns></returns>
        protected List<Vector3> InitPoints(float dis, float spacing)
        {
            List<Vector3> poss = new List<Vector3>();
            // For dis 21 and spacing 6, maxCount is (int)(42 / 6) = 7. The loops then run i and j
            // from 1 to 5, which skips indices 0 and 6, so each axis gets -15, -9, -3, 3 and 9.
            var maxCount = (int)(dis * 2 / spacing);
            for (int i = 1; i < maxCount-1; i++)
            {
                for (int j = 1; j < maxCount-1; j++)
                {
                    Vector3 pos = new Vector3(i * spacing - dis, 0, j * spacing - dis);
                    poss.Add(pos);
                }
            }

            return poss;
        }
        private Vector3 GetRoleRandomPosition()
        {
            // Removing the chosen point gives every role its own cell. Once the list is empty,
            // Range(0, 0) returns 0 and indexing the empty list throws.
            Vector3 pos = _roleSpawnPositions[UnityEngine.Random.Range(0, _roleSpawnPositions.Count)];
            _roleSpawnPositions.Remove(pos);
            return pos;
        }
        
        private void OnDestroy()
        {
        }
    }
}
