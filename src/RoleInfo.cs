/*
 * Tracks a role's experience and level and shows them on the name, level and experience-bar UI
 * found under its own object. SetRole must run before AddExp, because AddExp reads the role's
 * robot flag and calls its UpLevel on each level gain.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

namespace  MiniGames.AnimalChecker
{
    public class RoleInfo: MonoBehaviour
    {
        private BaseRole role;
        public float CurExp;
        public int NeedExp;
        public string RoleName = string.Empty;
        public int Level = 1;

        public Text NameLab;
        public Text LevelLab;
        public Image ExImg;
        
        void Awake()
        {
            NameLab =  UnityExtend.GetTextByName(gameObject, "Lab_Name");
            LevelLab = UnityExtend.GetTextByName(gameObject, "Lab_Level");
            ExImg =  UnityExtend.GetImageByName(gameObject, "Img_Exp");
            LevelLab.text = Level.ToString();
            ExImg.fillAmount = 0;
            // Level 1 needs 10 experience, the same value the later formula Level * 5 + 5 would
            // give.
            NeedExp = Level * 10;
        }

        public void SetRole(string strName, BaseRole tmpRole)
        {
            role = tmpRole;
            RoleName = strName;
            NameLab.text = strName;
        }
        
        public void AddExp(int exp)
        {
            if (role.IsRobot)
            {
                // Integer Range(3, 10) yields 3 to 9, so robots gain between 1.3 and 1.9 times the
                // base amount. The player instead gains 1 + ExpLevel * 0.1 times it.
                CurExp += exp * (UnityEngine.Random.Range(3, 10) * 0.1f+1);
            }
            else
            {
                CurExp += exp * (CommonData.ExpLevel * 0.1f+1);
            }
           
            // At most one level is gained per call, and surplus experience carries over. For
            // example, at level 1 with CurExp 8, gaining 5 at ExpLevel 0 gives 13, which becomes
            // level 2 with CurExp 3, NeedExp 15 and a bar fill of 0.2.
            if (CurExp >= NeedExp)
            {
                // At level 20 nothing is subtracted, so CurExp keeps growing past NeedExp.
                if (Level < 20)
                {
                    CurExp -= NeedExp;
                    Level ++;
                    NeedExp = Level * 5 + 5;
                    LevelLab.text = Level.ToString() ;
                    role.UpLevel(Level);
                }
               
            }
            ExImg.fillAmount = CurExp / NeedExp;
        }

        /// <summary>
        /// Resets only the progress and its display; the stored role and name are kept.
        /// </summary>
        public void Reset()
        {
            CurExp = 0;
            Level = 1;
            LevelLab.text = Level.ToString() ;
            ExImg.fillAmount = 0;
            NeedExp = Level * 10;
        }
    }
}
