/*
 * Loads robot names from the Config/RobotName text, one name per nonblank line, and draws one at
 * random, so robots may share a name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    public static class ConfigMgr
    {
        public static List<string> InitRobotNameList()
        {
            TextAsset textAsset = SResources.Load<TextAsset>("Config/RobotName");
            return new List<string>(textAsset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static string GetRobotName(List<string> nameList)
        {
            return nameList[UnityEngine.Random.Range(0, nameList.Count)];
        }
    }
}
