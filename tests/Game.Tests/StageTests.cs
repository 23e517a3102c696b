using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Stage play in the Level scene: the tutorial stage from MyPage, coins, enemies, death and retry, pause, moving.</summary>
    public class StageTests
    {
        [Fact]
        public void TutorialStageWaitsForItsGuidanceAndItsGoalLeavesFirstStartForMyPage()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.WaitForScene("Level");
                run.Until(() => run.Find<TutorialPrefab>() != null, "the stage guidance opens");
                var player = run.Find<PlayerControl>();
                Assert.False(player.CheckPlayerInput);
                Assert.Equal(new Vector3(3, 3, 0), player.transform.position);
                Assert.Equal(3, Object.FindObjectsOfType<Coin>().Length);

                run.Call("TutorialPrefab.Next");
                Assert.True(player.CheckPlayerInput);
                run.Contact("Player/playerBody", "GoalBlock");
                run.WaitForScene("MyPage");

                Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
                run.Until(() => run.Find<TutorialPrefab>() != null, "the home tutorial opens");
            }
        }

        [Fact]
        public void ACoinAndACoinBoxRaiseTheCoinLabelAndItemsArmOrChangeThePlayer()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.StartTutorialStage();
                var label = run.Find<GameStatusHeader>().lblCoin;

                run.Contact("Player/playerBody", "LevelView/8");
                Assert.Equal("1", label.text);
                run.Contact("Player/playerHead", "LevelView/2/Bottom");
                Assert.Equal("2", label.text);
                run.Wait(40);
                Assert.Equal(2, Object.FindObjectsOfType<Coin>().Length);

                var player = run.Find<PlayerControl>();
                run.Contact("Player/playerBody", "LevelView/22");
                Assert.Equal(PlayItem.State.StageGet, GameManager.PlayItemState1);
                run.Contact("Player/playerBody", "LevelView/23");
                Assert.Equal(PlayItem.State.StageGet, GameManager.PlayItemState3);
                run.Contact("Player/playerBody", "LevelView/90001");
                run.Until(() => player.state == PlayerControl.PlayerState.DASH && !player.isChanging, "the costume changes the player");
            }
        }

        [Fact]
        public void StompingAnEnemyKillsIt()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.StartTutorialStage();
                var enemy = GameObject.Find("LevelView/14").GetComponent<EnemyBase>();
                run.Wait(10);
                Assert.True(enemy.GetComponent<SpriteRenderer>().enabled);
                Assert.NotEqual(0, enemy.GetComponent<Rigidbody2D>().velocity.x);

                run.Contact("Player/playerFoot", "LevelView/14/Stamp");

                Assert.True(enemy.IsDead());
                Assert.True(run.Find<PlayerControl>().GetComponent<Rigidbody2D>().velocity.y > 0);
            }
        }

        [Fact]
        public void TwoSideHitsKillThePlayerAndTheTutorialStageStartsAgainWithALifeLess()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.StartTutorialStage();
                var header = run.Find<GameStatusHeader>();
                run.Wait(50);
                Assert.Equal(2, header.lifes.Count(l => l.gameObject.activeSelf));

                run.Contact("Player/playerBody", "LevelView/14");
                Assert.Equal(1, header.lifes.Count(l => l.gameObject.activeSelf));
                run.Wait(50);
                run.Contact("Player/playerBody", "LevelView/14");

                Assert.True(run.Find<PlayerControl>().isDied);
                run.Until(() => run.Find<StageLogic>() != null && run.Find<StageLogic>() != header.GetComponentInParent<StageLogic>(), "the stage loads again");
                Assert.Equal(9999, GameManager.Instance.Lives);
            }
        }

        [Fact]
        public void InAPlayedWorldDeathOffersRetryAndAtGameOverAVideoRestoresALifeOnce()
        {
            using (var run = new GameRun())
            {
                run.Register();
                var game = (IDictionary)((IList)((IDictionary)((IList)Json.Deserialize(Resources.Load<TextAsset>("Nobo/TutorialStage").text))[0])["games"])[0];
                lock (run.Session.Server.Store) run.Session.Server.Store.Games["1"] = game.Keys.Cast<string>().ToDictionary(k => k, k => game[k]);
                GameMaster.SetGameMode(GameMode.PlayUser);
                var detail = new Dictionary<string, object> { { "game_id", "1" }, { "name", "Tutorial" }, { "username", "creator" }, { "besttime", "" },
                    { "besttime_user_id", "" }, { "besttime_username", "" }, { "user_besttime", "" }, { "like_count", "0" }, { "bad_count", "0" },
                    { "clear_count", "0" }, { "play_count", "0" }, { "clear", "0" }, { "stage_count", "1" } };
                GameMaster.Instance.GameDetail = new List<object> { detail };
                GameMaster.Instance.GameDetailData = detail;
                WorldDetailPanel.SetWorldInfomations(game);
                GameManager.WorldStart();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
                StartPlay(run, 1);
                run.Contact("Player/playerFoot", "LevelView/14/Stamp");
                Assert.Equal(1, GameManager.GetKillerEnemyDatas()["14"]);

                for (int lives = 2; lives > 0; lives--)
                {
                    Die(run);
                    Assert.Equal(lives, GameManager.Instance.Lives);
                    run.Session.Click("Retry");
                    StartPlay(run, 4 - lives);
                }
                Assert.True(run.Session.Server.PlayLogs[1].Retry);
                Die(run);
                Assert.Equal(0, GameManager.Instance.Lives);
                run.Session.Click("Retry");
                run.Until(() => run.Find<VideoRewardDialog>() != null, "the video offer opens");
                run.Wait(40);
                run.Session.Click("OK");
                StartPlay(run, 4);
                Assert.Equal(1, GameManager.Instance.Lives);
                Die(run);
                Assert.False(run.Find<StageFailurePanel>().okButton.gameObject.activeSelf);
            }
        }

        static void StartPlay(GameRun run, int plays)
        {
            run.Until(() => run.Find<StageLoading>() != null, "the stage loads");
            run.Wait(2);
            run.Call("StageLoading.OnClickGameStart");
            run.Until(() => run.Session.Server.PlayLogs.Count == plays && GameManager.IsPlaying(), "the play is logged");
        }

        static void Die(GameRun run)
        {
            run.Find<PlayerControl>().Death();
            run.Until(() => run.Find<StageFailurePanel>() != null, "the failure panel opens");
        }

        [Fact]
        public void AStageOfEveryPartKeyPlaysWithoutAnError()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.StartTutorialStage();
                var keys = GameMaster.Instance.ItemList.Values.Select(v => ItemMaster.Parse((Dictionary<string, object>)v)).Where(m => m.CategoryId >= 1 && m.CategoryId <= 4).Select(m => m.PartsKey.ToString()).ToList();
                var rows = Enumerable.Range(0, 15).Select(y => Enumerable.Range(0, 100).Select(x => y >= 12 ? "1" : y % 2 == 1 && x >= 4 && x < 24 && (11 - y) * 10 + x - 4 < keys.Count ? keys[(11 - y) * 10 + x - 4] : "0"));
                var errors = new List<string>();
                Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
                var map = LoadStage(run, rows);
                Assert.Equal(keys.Count, keys.Intersect(map.stage_map_obj.Cast<GameObject>().Concat(map.bg_map_obj.Cast<GameObject>()).Where(o => (object)o != null).Select(o => o.name)).Count());
                run.StartTutorialStage();
                run.Session.SetInput("Horizontal", "1");
                run.Wait(90);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void ThePauseDialogStopsInputUntilItCloses()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.StartTutorialStage();
                var player = run.Find<PlayerControl>();

                run.Call("GameStatusHeader.OnPushedStopButton");
                run.Wait(10);
                Assert.False(player.CheckPlayerInput);
                Assert.NotNull(run.Find<DefaultDialog>());
                run.Session.Click(Localization.Get("game_play_screen_suspend_screen_4"));
                run.Wait(20);

                Assert.True(player.CheckPlayerInput);
                Assert.Null(run.Find<DefaultDialog>());
            }
        }

        [Fact]
        public void TheAxisMovesThePlayerRightAndJumpLiftsItFromTheGround()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.StartTutorialStage();
                var player = run.Find<PlayerControl>();
                var body = player.GetComponent<Rigidbody2D>();

                run.Session.SetInput("Horizontal", "-1");
                run.Wait(2);
                Assert.False(player.IsFacingRight);
                run.Session.SetInput("Horizontal", "1");
                run.Wait(2);
                Assert.True(player.IsFacingRight);
                Assert.True(body.velocity.x > 0);
                Assert.True(player.playerGround.IsGround);

                run.Session.SetInput("Fire1", "true");
                run.Wait(1);
                Assert.True(body.velocity.y > 0);
            }
        }

        [Fact]
        public void AStompedBombWalkersBlastBreaksABrickAndSetsOffASecondOne()
        {
            using (var run = new GameRun())
            {
                PlayStageOf(run, "3", "35", "35");
                Assert.Equal(2, Object.FindObjectsOfType<ExplosionEnemy>().Length);

                run.Contact("Player/playerFoot", "LevelView/35/Stamp");
                run.Until(() => GameObject.Find("LevelView/Blast") != null && Object.FindObjectsOfType<ExplosionEnemy>().Length == 1, "the stomped one blows up");
                run.Contact("LevelView/Blast", "LevelView/3");
                run.Contact("LevelView/Blast", "LevelView/35/Body");
                run.Wait(10);

                Assert.Null(GameObject.Find("LevelView/3"));
                Assert.Empty(Object.FindObjectsOfType<ExplosionEnemy>());
                Assert.Contains(run.Find<EnemyExplosion>().spr.sprite, run.Find<EnemyExplosion>().sprites);
            }
        }

        [Fact]
        public void TheConveyorPushesThePlayerAndAnEnemyOnIt()
        {
            using (var run = new GameRun())
            {
                PlayStageOf(run, "65", "14");
                var player = run.Find<PlayerControl>().GetComponent<Rigidbody2D>();
                var enemy = GameObject.Find("LevelView/14").GetComponent<Rigidbody2D>();

                run.Session.Contact("Player/playerBody", "LevelView/65/Top");
                run.Session.Contact("LevelView/14/Body", "LevelView/65/Top");

                Assert.True(player.velocity.x > 0);
                Assert.True(enemy.velocity.x > 0);
            }
        }

        [Fact]
        public void ContactsReachTheJellyCostumeBoxHiddenBlockSwordShotAndOrnament()
        {
            using (var run = new GameRun())
            {
                PlayStageOf(run, new[] { "66", "85", "86", "92", "106", "44", "4" }.Concat(Enumerable.Repeat("0", 45)).Append("85").ToArray());
                var player = run.Find<PlayerControl>();
                var hidden = run.Find<KoumeiBlock>().GetComponent<Collider2D>();
                var sword = GameObject.Find("LevelView/92").GetComponent<Collider2D>();
                var rock = run.Find<Decorations.Rockrin>().rock;
                Assert.False(hidden.enabled);
                Assert.False(Object.FindObjectsOfType<ChangeBlock>().Single(b => b.transform.position.x > 50).GetComponent<SpriteRenderer>().enabled);

                run.Contact("Player/playerHead", "LevelView/85/Bottom");
                Assert.NotNull(GameObject.Find("LevelView/90001(Clone)").GetComponent<ChangeItem>());

                run.Contact("Player/playerHead", "LevelView/86/Bottom");
                Assert.True(hidden.enabled);

                run.Contact("Player/playerHead", "LevelView/66");
                Assert.True(player.GetComponent<Rigidbody2D>().velocity.y < 0);

                Assert.False(sword.enabled);
                run.Until(() => sword.enabled, "the sword comes out");
                run.Until(() => !sword.enabled, "the sword is drawn in");

                run.Contact("Player/playerBody", "LevelView/106");
                Assert.False(rock.activeSelf);

                run.Until(() => GameObject.Find("LevelView/FireBall(Clone)") != null, "the cat throws a fire ball");
                run.Wait(1);
                var fireBall = GameObject.Find("LevelView/FireBall(Clone)");
                run.Contact("LevelView/FireBall(Clone)", "LevelView/4");
                run.Wait(1);
                Assert.True(fireBall == null);
            }
        }

        /// <summary>A new player's stage laid out anew: ground, and these part keys in a row on it beside the start.</summary>
        static void PlayStageOf(GameRun run, params string[] keys)
        {
            run.AcceptTerms();
            run.StartTutorialStage();
            LoadStage(run, Enumerable.Range(0, 15).Select(y => Enumerable.Range(0, 100).Select(x => y >= 12 ? "1" : y == 11 && x >= 5 && x < 5 + keys.Length ? keys[x - 5] : "0")));
            run.StartTutorialStage();
        }

        /// <summary>The Level scene loaded again with the stage's map set to these rows of part keys; its map once built.</summary>
        static MapGenerator LoadStage(GameRun run, IEnumerable<IEnumerable<string>> rows)
        {
            WorldManager.GetStageData().data = string.Join("\n", rows.Select(r => string.Join(",", r)));
            var old = run.Find<MapGenerator>();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
            run.Until(() => run.Find<MapGenerator>() != old && run.Find<MapGenerator>().stage_map_obj != null, "the stage is built");
            return run.Find<MapGenerator>();
        }
    }
}
