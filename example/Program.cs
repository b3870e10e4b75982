/*
 * Runs the game from the console: each input line becomes one call on the scene manager or one
 * input axis change, then engine frames run in real time and a status line is printed. A line's
 * first word and its count of numbers together pick the command, so a command with the wrong count
 * of numbers falls to the usage text. Each frame's delta is the real time since the previous
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MiniGames.AnimalChecker;
using UnityEngine;

namespace MiniGames.AnimalChecker.Example
{
    /// <summary>
    /// Hosts the game as Unity and the menu would: a command a line, then frames in real time and
    /// a status line.
    /// </summary>
    public static class Program
    {
        private const string Usage = "commands: animal N | start G S E | again G S E | move X Z | wait T | over | menu";

        public static void Main()
        {
            // Init runs once, before any command, and every command below goes to the manager it
            // returns.
            SceneMgr sceneMgr = SceneMgr.Instance.Init();
            Console.WriteLine(Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Extra spaces are dropped. An empty line gives no words, so FirstOrDefault is
                // null and the key below becomes " 0", which reaches the default case.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float seconds = 0;
                try
                {
                    // The invariant culture makes "0.5" parse on any locale. A word that is not a
                    // number throws FormatException: the command is skipped, but the frames below
                    // still run.
                    float[] numbers = words.Skip(1).Select(word => float.Parse(word, CultureInfo.InvariantCulture)).ToArray();
                    // The cast truncates toward zero, so "animal 2.9" picks animal 2.
                    int[] levels = Array.ConvertAll(numbers, number => (int)number);
                    // For example, "move 1 -1" gives the key "move 2".
                    switch (words.FirstOrDefault() + " " + numbers.Length)
                    {
                        case "animal 1": sceneMgr.ChangeAnimal(levels[0]); break;
                        // GameStart leaves IsCanMove false (the tests check this), so it is set
                        // here to let roles move at once.
                        case "start 3": sceneMgr.GameStart(levels); sceneMgr.IsCanMove = true; break;
                        case "again 3": sceneMgr.GameContinue(levels); sceneMgr.IsCanMove = true; break;
                        // Axes keep their values across lines until the next move, so "move 0 0"
                        // is needed to stop.
                        case "move 2": Input.SetAxis("Horizontal", numbers[0]); Input.SetAxis("Vertical", numbers[1]); break;
                        case "wait 1": seconds = numbers[0]; break;
                        case "over 0": sceneMgr.GameOver(); break;
                        case "menu 0": sceneMgr.GoBackMenu(); break;
                        default: Console.WriteLine(Usage); break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is KeyNotFoundException)
                {
                    Console.WriteLine(Usage);
                }
                DateTime end = DateTime.Now.AddSeconds(seconds), last = DateTime.Now;
                // The do-while runs at least one frame per line, so every command takes effect.
                // "wait 2" gives about sixty frames of roughly 33 ms each.
                do
                {
                    Thread.Sleep(33);
                    Engine.Frame((float)(DateTime.Now - last).TotalSeconds);
                    last = DateTime.Now;
                } while (last < end);
                // Find gives null when no role is the player, as at the menu after the field is
                // cleared.
                BaseRole player = PlayerPool.PlayerBuffer.Find(role => !role.IsRobot);
                Console.WriteLine("[{0}] {1} | robots alive {2} | top: {3} | game over: {4}",
                    sceneMgr.PlayScene.gameObject.activeSelf ? "play" : "menu",
                    player == null ? "no player" : $"player animal {player.Number} level {player.Info.Level} exp {player.Info.CurExp:0.0} size {player.Size:0.0} at {player.transform.position} {(player.IsDead ? "dead" : "alive")}",
                    PlayerPool.PlayerBuffer.Count(role => role.IsRobot && !role.IsDead),
                    string.Join(", ", PlayerPool.PlayerBuffer.Take(3).Select(role => role.Info.RoleName + " " + role.Info.Level)),
                    CommonData.IsGameOver ? "yes" : "no");
            }
        }
    }
}
