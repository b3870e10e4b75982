/*
 * Gives every role its per-frame eating and its size. Each frame a role first takes every prop
 * within half its size among those PlayScene reports in sight. Then, unless it is dead or
 * invincible, it eats every other role it touches that the food chain allows. A food adds 1 exp,
 * and a card sets the role's Number to the card's. An eaten role adds its level as exp to its
 * eater. Level sets Size, which in turn drives the scale, the eating reach and the margin kept
 * from the field's edge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// An animal on the field, the player's or a robot's: it eats the props it reaches and the roles
    /// the food chain lets it eat, and grows with its level.
    /// </summary>
    public class BaseRole : MonoBehaviour
    {
        /// <summary>
        /// The role's rank in the food chain, as compared by CanEat; eating a card replaces it.
        /// </summary>
        public int Number;
        public float Size;
        public float MoveSpeed;
        /// <summary>
        /// Copied into MoveSpeed on Awake, where Player then scales it.
        /// </summary>
        public float SpawnSpeed = 3;
        public float SightDistance = 10;
        public bool IsDead;
        public bool IsInvincible;
        public RoleInfo Info;
        public Transform TrBlackImg;
        public List<Prop> NearProps = new List<Prop>();
        public bool IsRobot => this is Robot;

        protected virtual void Awake()
        {
            // Searches the whole subtree. Dead hides this child, Resurrect shows it again, and
            // Player turns it to face the heading.
            TrBlackImg = UnityExtend.GetChildByName(transform, "Img_Black");
            MoveSpeed = SpawnSpeed;
            UpLevel(1);
        }

        protected virtual void Update()
        {
            NearProps = PlayScene.GetNearProps(transform, SightDistance);
            foreach (Prop prop in NearProps)
            {
                // A prop is reached when its centre lies within Size / 2, so a level-1 role (Size
                // 2) reaches 1 unit.
                if (Vector3.Distance(transform.position, prop.transform.position) > Size / 2)
                    continue;
                if (prop.Type == PropType.Food)
                    Info.AddExp(1);
                else
                    Number = prop.Number;
                prop.Dead();
            }
            // Dead or invincible roles still take props but never eat roles.
            if (IsDead || IsInvincible)
                return;
            foreach (BaseRole role in PlayerPool.PlayerBuffer)
            {
                if (role == this || role.IsDead || role.IsInvincible || !CanEat(role))
                    continue;
                // Two roles touch where their bodies overlap by 0.5, as Robot's AttackDistance.
                if (Vector3.Distance(transform.position, role.transform.position) <= (Size + role.Size) / 2 - 0.5f)
                {
                    role.Dead();
                    // Dead leaves Info as it was (only Resurrect resets it), so the prey's level
                    // is still readable here.
                    Info.AddExp(role.Info.Level);
                }
            }
        }

        /// <summary>
        /// The food chain is circular: a higher Number eats a lower one, except 6 never eats 0, and
        /// 0 eats 6.
        /// </summary>
        private bool CanEat(BaseRole other)
        {
            // For example, 3 eats 2, 6 does not eat 0, 0 eats 6, and equal Numbers never eat each
            // other.
            if (Number > other.Number)
                return Number != 6 || other.Number != 0;
            return Number == 0 && other.Number == 6;
        }

        public void AddRoleInfo(string roleName)
        {
            GameObject infoObj = UnityExtend.CreateLocalChildByPrefab(gameObject, SResources.Load<GameObject>("Prefabs/RoleInfo"));
            Info = infoObj.AddComponent<RoleInfo>();
            Info.SetRole(roleName, this);
        }

        public void UpLevel(int level)
        {
            // Level 1 gives Size 2 and scale 1; level 6 gives Size 3 and scale 1.5.
            Size = 2 + (level - 1) * 0.2f;
            transform.localScale = Vector3.one * (Size / 2);
        }

        public void LimitMoveRange()
        {
            // Keeps the role's whole body inside the square: with LimitDistance 20 and Size 2, the
            // centre is clamped to -19..19.
            float limit = PlayScene.LimitDistance - Size / 2;
            Vector3 pos = transform.position;
            transform.position = new Vector3(Math.Clamp(pos.x, -limit, limit), pos.y, Math.Clamp(pos.z, -limit, limit));
        }

        protected virtual void Dead()
        {
            IsDead = true;
            TrBlackImg.gameObject.SetActive(false);
        }

        public void Resurrect()
        {
            IsDead = false;
            Info.Reset();
            // The size is reset before spawning, so the margin below uses the level-1 size.
            UpLevel(1);
            TrBlackImg.gameObject.SetActive(true);
            transform.position = PropSpawner.RandomPosition(Size / 2);
            IsInvincible = true;
            // The timer lives on the role's own object, so invincibility ends 3 seconds after the
            // role comes back.
            this.gameObject.Invoke(3, () => IsInvincible = false);
        }
    }
}
