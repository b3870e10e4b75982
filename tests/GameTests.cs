using System;
using System.Linq;
using MiniGames.AnimalChecker;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiniGames.AnimalChecker.Tests
{
    // One manager for the whole run, as its prefab tables are static; each test starts at the menu.
    public class GameTests
    {
        private static SceneMgr Mgr => SceneMgr.Instance;
        /// <summary>
        /// First throws while no Player exists, so this is used only after a game has started.
        /// </summary>
        private static Player Player => PlayerPool.PlayerBuffer.OfType<Player>().First();
        private static Robot[] Robots => PlayerPool.PlayerBuffer.OfType<Robot>().ToArray();

        [SetUp]
        public void BackToMenu()
        {
            Mgr.Init();
            if (PlayScene.LockList != null)
                Mgr.GoBackMenu();
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            // Destroy takes effect at the start of the next frame, so one frame clears the old
            // field before the test begins.
            Run(0.1f);
        }

        private static Player StartGame()
        {
            // Zero upgrade levels leave speed and exp unscaled, so the player moves at 3 units a
            // second.
            Mgr.GameStart(new[] { 0, 0, 0 });
            Mgr.IsCanMove = true;
            // Cards would change the Numbers that the tests set.
            Mgr.PlayScene.CardSpawner.gameObject.SetActive(false);
            return Player;
        }

        private static void Run(float seconds)
        {
            // Rounding turns a value like 2.8 into exactly 28 frames even when seconds * 10 lands
            // a hair below 28.
            for (int i = 0; i < Math.Round(seconds * 10); i++)
                Engine.Frame(0.1f);
        }

        [Test]
        public void EnterShowsTheMenuWithAllPrefabs()
        {
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("main"));
            Assert.That(Mgr.MainScene.gameObject.activeSelf && !Mgr.PlayScene.gameObject.activeSelf, Is.True);
            // The three tables hold 20 prefabs between them.
            Assert.That(SceneMgr.CardPrefabs.Values.Concat(SceneMgr.AnimalPrefabs.Values).Concat(SceneMgr.PropPrefabs).ToList(),
                Has.Count.EqualTo(20).And.All.Not.Null);
        }

        [Test]
        public void ChangeAnimalSwapsTheShownAnimal()
        {
            Mgr.ChangeAnimal(4);
            // The previous model is destroyed only at the next frame's start, so one frame must
            // pass before childCount is 1.
            Run(0.1f);
            Transform shown = Mgr.TrChooseRole.GetChild(0);
            Assert.That((Mgr.TrChooseRole.childCount, shown.gameObject.name, shown.localScale.x, CommonData.CurAnimalId), Is.EqualTo((1, "Role_4", 1.5f, 4)));
        }

        [Test]
        public void GameStartPlacesRolesOnTheGridAndPropsInTheField()
        {
            Mgr.ChangeAnimal(2);
            // Zeroing the field's size shows that GameStart sets it again: the props below then
            // spread over -20..20.
            PlayScene.LimitDistance = 0; // as before the first game
            Mgr.GameStart(new[] { 1, 2, 3 });
            Assert.That((CommonData.GoldLevel, CommonData.SpeedLevel, CommonData.ExpLevel, Mgr.IsCanMove, Mgr.MainScene.gameObject.activeSelf), Is.EqualTo((1, 2, 3, false, false)));
            Assert.That((Player.Number, Player.Info.RoleName, PlayScene.FollowCamera.transform.parent), Is.EqualTo((2, Mgr.RoleName, Player.transform)));
            Assert.That(Robots.Select(robot => robot.Info.RoleName).Distinct(), Is.SubsetOf(ConfigMgr.InitRobotNameList()));
            Vector3[] places = PlayerPool.PlayerBuffer.Select(role => role.transform.position).ToArray();
            // Twenty roles (the player and 19 robots) stand on distinct grid points.
            Assert.That(places, Has.Length.EqualTo(20).And.Unique);
            // The grid steps by 6 from -15, which gives 25 points on each axis pair for 20 roles.
            Assert.That(places.SelectMany(p => new[] { p.x, p.z }).Distinct(), Is.SubsetOf(new[] { -15f, -9, -3, 3, 9 }));
            Assert.That(Mgr.PlayScene.FoodSpawner.Props.Concat(Mgr.PlayScene.CardSpawner.Props).Select(prop => prop.transform.position.x),
                Has.All.InRange(-20f, 20f).And.Some.Not.InRange(-1f, 1f));
        }

        [Test]
        public void PlayerMovesEatsAndEatenPropsComeBack()
        {
            Player player = StartGame();
            float x = player.transform.position.x;
            Input.SetAxis("Horizontal", 1);
            Run(1);
            // An axis of 1 normalises to a unit vector, so ten 0.1 s frames move the player
            // exactly MoveSpeed units along x.
            Assert.That(player.transform.position.x, Is.EqualTo(x + player.MoveSpeed).Within(0.01f));
            Input.SetAxis("Horizontal", 0);
            Prop food = Mgr.PlayScene.FoodSpawner.Props.First(prop => !prop.IsDead);
            // A card of another animal, so eating it visibly changes the player's Number.
            Prop card = Mgr.PlayScene.CardSpawner.Props.First(prop => prop.Number != player.Number);
            card.transform.SetParent(food.transform.parent); // out of the hidden cards
            food.transform.position = card.transform.position = player.transform.position;
            float exp = player.Info.CurExp;
            // Both props sit at the player's centre, well inside its 1-unit reach, so one frame
            // eats them.
            Run(0.1f);
            Assert.That((food.IsDead, player.Info.CurExp >= exp + 1, player.Number), Is.EqualTo((true, true, card.Number)));
            // The food's timer fires 3 seconds after its death, so by now it is back and active.
            Run(3);
            Assert.That(food.IsDead || !food.gameObject.activeSelf, Is.False);
        }

        [Test]
        public void RobotsGetTheirAiAfterThreeSecondsAndComeBackAfterBeingEaten()
        {
            // An invincible player cannot be eaten, so no robot ends the game mid-test.
            StartGame().IsInvincible = true;
            Vector3[] places = Robots.Select(robot => robot.transform.position).ToArray();
            // The AI arrives between 2.8 and 3.8 seconds after the start.
            Run(2.8f);
            Assert.That(Robots.Select(robot => robot.GetComponent<AiController>()), Has.All.Null);
            Run(1);
            Assert.That(Robots.Select(robot => robot.GetComponent<AiController>()), Has.None.Null);
            Assert.That(Robots.Select(robot => robot.transform.position), Is.Not.EqualTo(places));
            // Only roles that are alive and not invincible can eat or be eaten, so the pair is
            // taken from these.
            Robot[] alive = Robots.Where(robot => !robot.IsDead && !robot.IsInvincible).ToArray();
            (alive[0].Number, alive[1].Number) = (6, 5);
            alive[1].transform.position = alive[0].transform.position;
            Run(4.6f);
            Assert.That(alive[1].IsDead, Is.True);
            Run(1);
            // Resurrect brings the prey back at level 1 with three seconds of invincibility.
            Assert.That((alive[1].IsDead, alive[1].Info.Level, alive[1].IsInvincible), Is.EqualTo((false, 1, true)));
        }

        [Test]
        public void RankingSortsByLevelHighestFirst()
        {
            StartGame().IsInvincible = true;
            BaseRole last = PlayerPool.PlayerBuffer.Last();
            // Raised above every other role, so after the periodic sort it must rank first.
            last.Info.Level = 7;
            Run(1.2f);
            Assert.That(PlayerPool.PlayerBuffer[0], Is.SameAs(last));
            Assert.That(PlayerPool.PlayerBuffer.Select(role => role.Info.Level), Is.Ordered.Descending);
        }

        [Test]
        public void PlayerEatenEndsTheGameAndStopsEverything()
        {
            Player player = StartGame();
            (player.Number, Robots[0].Number) = (0, 1);
            Robots[0].transform.position = player.transform.position;
            Run(0.1f);
            Transform camera = PlayScene.FollowCamera.transform;
            // The camera returns under PlayScene but keeps its world position, which is where the
            // player stood.
            Assert.That((player.IsDead, CommonData.IsGameOver, camera.parent, camera.position), Is.EqualTo((true, true, Mgr.PlayScene.transform, player.transform.position)));
            BaseRole[] roles = PlayerPool.PlayerBuffer.ToArray();
            Vector3[] places = roles.Select(role => role.transform.position).ToArray();
            // Four seconds of frames move nothing, since updates stop once IsGameOver is set.
            Run(4);
            Assert.That(roles.Select(role => role.transform.position), Is.EqualTo(places));
        }

        [Test]
        public void GoBackMenuClearsTheField()
        {
            Player player = StartGame();
            Mgr.GoBackMenu();
            Run(0.1f);
            // Concat<object> merges three lists of different types into one emptiness check; a
            // radius of 1000 covers the whole field.
            Assert.That(PlayerPool.PlayerBuffer.Concat<object>(PlayScene.LockList).Concat(PlayScene.GetNearProps(player.transform, 1000)), Is.Empty);
            Assert.That(Mgr.PlayScene.transform.childCount + Mgr.PlayScene.TrPlayer.childCount, Is.EqualTo(2), "FollowCamera and an empty TrPlayers");
            Assert.That(Mgr.MainScene.gameObject.activeSelf && !Mgr.PlayScene.gameObject.activeSelf, Is.True);
        }

        [Test]
        public void GameContinueStartsAFreshGame()
        {
            StartGame();
            Mgr.GameContinue(new[] { 0, 0, 0 });
            Run(0.1f);
            // Twenty new roles are in the list and the same twenty objects sit under TrPlayer; the
            // old roles are gone after the frame's pending destroys.
            Assert.That(PlayerPool.PlayerBuffer.Count + Mgr.PlayScene.TrPlayer.childCount, Is.EqualTo(40));
            Assert.That(Mgr.PlayScene.transform.childCount, Is.EqualTo(2), "TrPlayers and the new Props");
        }

        [Test]
        public void RolesEatOnTouchAlongTheFoodChain()
        {
            StartGame();
            Robot[] robots = Robots;
            // robots[8] hunts in the last pair, so its prey survives because invincible roles
            // never eat roles.
            robots[8].IsInvincible = true;
            // Numbers of a pair, and the second's distance from the first.
            var pairs = new[] { (6, 0, 1f), (3, 2, 1f), (3, 3, 1f), (3, 2, 2f), (3, 2, 0f) };
            for (int i = 0; i < pairs.Length; i++)
            {
                (robots[2 * i].Number, robots[2 * i + 1].Number) = (pairs[i].Item1, pairs[i].Item2);
                robots[2 * i + 1].transform.position = robots[2 * i].transform.position + new Vector3(pairs[i].Item3, 0, 0);
            }
            Run(0.1f);
            Assert.That(robots.Take(10).Select(robot => robot.IsDead), Is.EqualTo(new[] { true, false, false, true, false, false, false, false, false, false }));
        }

        [Test]
        public void RobotsHuntOnlyEdibleUnlockedRolesFromLevelFour()
        {
            StartGame();
            Robot hunter = Robots[0];
            Robot prey = Robots[1];
            // Prey below level 4 is never hunted, so the prey starts at 4.
            prey.Info.Level = 4;
            Transform Hunt(int hunterNumber, int preyNumber)
            {
                // A successful hunt locks its prey, so the lock list is cleared before each trial.
                PlayScene.LockList.Clear();
                (hunter.Number, prey.Number) = (hunterNumber, preyNumber);
                return hunter.GetNearestRole();
            }
            // 3 hunts 2, and 0 hunts 6 around the circular chain.
            Assert.That(new[] { Hunt(3, 2), Hunt(0, 6) }, Has.All.SameAs(prey.transform));
            // 6 never hunts 0, and a lower Number never hunts a higher one.
            Assert.That(new[] { Hunt(6, 0), Hunt(2, 3) }, Has.All.Null);
            Assert.That(hunter.GetNearestRole(), Is.Null, "locked by the last hunt");
            prey.Info.Level = 3;
            Assert.That(Hunt(3, 2), Is.Null);
            (prey.Info.Level, prey.IsInvincible) = (4, true);
            Assert.That(Hunt(3, 2), Is.Null);
            (prey.IsInvincible, hunter.IsInvincible) = (false, true);
            Assert.That(Hunt(3, 2), Is.Null);
        }

        [Test]
        public void AddExpGainsOneLevelACallUpToTwenty()
        {
            Player player = StartGame();
            RoleInfo info = player.Info;
            info.AddExp(100);
            // 100 exp at level 1 spends 10 on one level and keeps 90, since a call gains at most
            // one level; level 2 then needs 15.
            Assert.That((info.Level, info.CurExp, info.NeedExp, player.Size > 2), Is.EqualTo((2, 90f, 15, true)));
            info.Level = 20;
            info.AddExp(1000);
            // Level stays capped at 20 however much exp is added.
            Assert.That(info.Level, Is.EqualTo(20));
        }

        [Test]
        public void NearPropsAreCloseActiveAndInsideTheField()
        {
            Player player = StartGame();
            Prop prop = Mgr.PlayScene.FoodSpawner.Props[0];
            bool IsNear(float x, float limit, bool active)
            {
                prop.gameObject.SetActive(active);
                prop.transform.position = player.transform.position + new Vector3(x, 0, 0);
                return PlayScene.GetNearProps(player.transform, limit).Contains(prop);
            }
            // A prop 3 units away is near within a radius of 4, not within 2, and never while it
            // is inactive.
            Assert.That(new[] { IsNear(3, 4, true), IsNear(3, 2, true), IsNear(3, 4, false) }, Is.EqualTo(new[] { true, false, false }));
            player.transform.position = new Vector3(19, 0, 0);
            // From x = 19 the prop lands at x = 21, past the field's limit of 20.
            Assert.That(IsNear(2, 4, true), Is.False, "outside the field");
        }

        [Test]
        public void RolesStayInsideTheFieldAndRobotsKnowItsEdge()
        {
            Player player = StartGame();
            Robot robot = Robots[0];
            robot.transform.position = new Vector3(18.5f, 0, 0);
            // 18.5 from the centre counts as the boundary zone, and 18.4 does not.
            Assert.That(robot.IsInBoundary(), Is.True);
            robot.transform.position = new Vector3(0, 0, -18.4f);
            Assert.That(robot.IsInBoundary(), Is.False);
            player.IsInvincible = true;
            Input.SetAxis("Vertical", -1);
            Run(12);
            // Twelve seconds at 3 units a second would cover 36 units, but the clamp stops the
            // level-1 player at -(20 - 2 / 2) = -19.
            Assert.That(player.transform.position.z, Is.EqualTo(-19));
        }
    }
}
