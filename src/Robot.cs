/*
 * Controls a computer-driven animal. The public methods choose a role to hunt, a prop to collect
 * or a random heading, and each choice restarts a follow timer that IsFinishFollowAction checks.
 * Move steers toward TrTarget, or along the random heading when there is no target, and
 * IsDestination compares the distance against the AttackDistance set by the last choice. Chosen
 * targets go into the shared PlayScene.LockList so other robots skip them. A robot that dies
 * resurrects five seconds later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    public class Robot : BaseRole
    {
        public Transform TrTarget;
        public float AttackDistance;
        /// <summary>
        /// Upper bound on the shared LockList; past it the oldest lock is dropped.
        /// </summary>
        private int maxLockCount = 30;
        private DateTime _curTime;
        private AiController _aiController;
        private Vector3 RandomDirection;
        private float FollowTime;

        protected override void Awake()
        {
            SpawnSpeed = 2;
            base.Awake();
            // The AiController is added only after a 3 second delay, so no AiController exists on
            // a freshly spawned robot during that time.
            this.gameObject.Invoke(3f, () =>
            {
                _aiController = this.gameObject.AddComponent<AiController>();
            });
        }

        protected override void Update()
        {
            if (!SceneMgr.Instance.IsCanMove ||
                CommonData.IsGameOver ||
                IsDead) return;
            base.Update();
        }

        public void Move()
        {
            if (CommonData.IsGameOver || IsDead) return;
            Vector3 forward;
            if (TrTarget == null)
            {
                // With no target the robot keeps its random heading until the follow time ends.
                forward = RandomDirection;
            }  
            else
            {
                forward = TrTarget.position - transform.position;
            }  
            // Only the direction is used, so the robot moves MoveSpeed units per second however
            // far the target is. A random heading of (0, 0, 0) leaves it standing still.
            transform.Translate(forward.normalized * Time.deltaTime * MoveSpeed, Space.World);
            float angle = forward.Angle360(forward.x, forward.z); 
            // Only the TrBlackImg child is turned to face the heading; the robot's own transform
            // is not rotated.
            TrBlackImg.localEulerAngles = new Vector3(90, angle,0);
            LimitMoveRange();
        }

        public bool IsDestination()
        {
            if (TrTarget == null) return false;
            float distance = Vector3.Distance(TrTarget.position, transform.position);
            return distance <= AttackDistance;
        }
        public bool IsTargetDead()
        {
            // A missing target is reported as dead.
            if (TrTarget == null) return true;
            // The tag decides whether the target's dead flag is read from a Prop or from a
            // BaseRole component.
            if (TrTarget.gameObject.tag == "Prop")
                return TrTarget.GetComponent<Prop>().IsDead;
            else
                return TrTarget.GetComponent<BaseRole>().IsDead;
        }

        public bool IsInBoundary()
        {
            // True near the edge on either axis. For example, with LimitDistance 20 and Size 2 the
            // threshold is 20 - 1 - 0.5 = 18.5.
            return (Math.Abs(transform.position.x) >= PlayScene.LimitDistance - Size / 2 - 0.5f) ||
                   (Math.Abs(transform.position.z) >= PlayScene.LimitDistance - Size / 2 - 0.5f);
        }

        public Transform GetNearestRole()
        {
            // An invincible robot hunts no one, and it returns before the follow timer is reset.
            if (IsInvincible)
                return null;
            // From here the 5 second timer restarts even if no target is found.
            FollowTime = 5;
            _curTime = DateTime.Now;
            BaseRole target = null;
            float distance = 100000000;
            foreach (BaseRole role in PlayerPool.PlayerBuffer)
            {
                // Self, dead, invincible and already locked roles are skipped, as is any role
                // below level 4.
                if (role == this || role.IsDead || role.IsInvincible || role.Info.Level < 4)
                    continue;

                if (PlayScene.LockList.Contains(role.transform))
                    continue;

                // A higher Number preys on a lower one, except that 6 cannot take 0. A lower
                // Number hunts only in the case of 0 against 6, and equal Numbers never target
                // each other.
                if (Number > role.Number)
                {
                    if (Number != 6 || role.Number != 0)
                    {
                        float tmpDistance = Vector3.Distance(transform.position, role.transform.position);
                        if (tmpDistance < distance)
                        {
                            distance = tmpDistance;
                            target = role;
                        }
                    }
                }
                else
                {
                    if (Number == 0 && role.Number == 6)
                    {
                        float tmpDistance = Vector3.Distance(transform.position, role.transform.position);
                        if (tmpDistance < distance)
                        {
                            distance = tmpDistance;
                            target = role;
                        }
                    }
                }
            }
            if(target == null)
                return null;
         
            // The stop distance is set so the bodies overlap by 0.5: sizes 2 and 1 give (2 + 1) /
            // 2 - 0.5 = 1.
            this.AttackDistance = (Size + target.Size) / 2 - 0.5f;
            PlayScene.LockList.Add(target.transform);
            // Locks act as a queue of at most 30 entries, so the earliest claim is released first.
            if (PlayScene.LockList.Count > maxLockCount)
                PlayScene.LockList.RemoveAt(0);
            return target.transform;
        }

        public Transform GetNearestProp()
        {
            FollowTime = 2;
            _curTime = DateTime.Now;
            if (NearProps.Count <= 0)
                return null;
            List<Transform> transList = new List<Transform>();
            foreach (Prop prop in NearProps)
            {
                if (!PlayScene.LockList.Contains(prop.transform))
                    transList.Add(prop.transform);
            }
            // Picks the closest unlocked prop among the base class's NearProps; the huge limit
            // leaves distance effectively unbounded.
            Transform target = transform.GetNearest(transList, 999999999);
            if (target == null)
                return null;
            // A prop counts as reached only when the robot is almost on top of it.
            AttackDistance = 0.05f;
            PlayScene.LockList.Add(target);
            if (PlayScene.LockList.Count > maxLockCount)
                PlayScene.LockList.RemoveAt(0);
            return target;
        }

        public void RandomWalk()
        {
            TrTarget = null;
            FollowTime = 3;
            _curTime = DateTime.Now;
            // Integer Range(-3, 3) yields -3 to 2 on each axis, so the heading is skewed and can
            // be zero.
            this.RandomDirection = new Vector3(UnityEngine.Random.Range(-3, 3), 0, UnityEngine.Random.Range(-3, 3));
            AttackDistance = 0.5f;
        }

        protected override void Dead()
        {
            base.Dead();
            // The robot comes back 5 seconds after death.
            this.gameObject.Invoke(5, this.Resurrect);
        }

        public bool IsFinishFollowAction()
        {
            // Compares the time elapsed since the last target choice with the follow time that
            // choice set (5, 2 or 3 seconds).
            return (DateTime.Now - _curTime).TotalSeconds > FollowTime;
        }
    }
}
