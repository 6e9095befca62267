// Stand-in for Unity's player loop: the one entry the host calls each frame. It advances Time, finishes a
// pending scene load, sends Start and Update, steps coroutines and animators, runs LateUpdate, tweens,
// trigger enter/exit, and the end-of-frame coroutines, in Unity's order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            // deltaTime is not capped here, whereas Unity caps it with Time.maximumDeltaTime.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;
            SceneManagement.SceneManager.FinishLoad();

            // the behaviours of the frame's start: one added later starts next frame, as in Unity
            List<Animator> animators = new List<Animator>();
            List<Collider> colliders = new List<Collider>();
            List<MonoBehaviour> behaviours = ActiveBehaviours(animators, colliders);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Started = true;
                    Messages.Send(behaviour, "Start");
                }
            }
            // Frame sends no FixedUpdate, unlike Unity's player loop.
            Send(behaviours, "Update");
            foreach (MonoBehaviour behaviour in behaviours)
            {
                StepCoroutines(behaviour, false);
            }
            foreach (Animator animator in animators)
            {
                if (animator.isActiveAndEnabled)
                {
                    animator.Update(Time.deltaTime);
                }
            }
            Send(behaviours, "LateUpdate");
            DG.Tweening.DOTween.Update(Time.deltaTime);
            // Trigger messages are sent here, after LateUpdate, whereas Unity sends them from its
            // physics step before Update.
            Triggers(colliders);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                StepCoroutines(behaviour, true);
            }
            Input.EndFrame();
        }

        // A fresh world for a new start in the same process (tests): every object goes, time starts again
        public static void Reset()
        {
            foreach (GameObject go in GameObject.AllObjects.FindAll(go => go.transform.parent == null))
            {
                Object.DestroyImmediate(go);
            }
            s_Touching.Clear();
            Time.time = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            DG.Tweening.DOTween.Clear();
            Input.EndFrame();
        }

        private static List<MonoBehaviour> ActiveBehaviours(List<Animator> animators, List<Collider> colliders)
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.AllObjects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    result.AddRange(go.GetComponents<MonoBehaviour>());
                    animators.AddRange(go.GetComponents<Animator>());
                    colliders.AddRange(go.GetComponents<Collider>());
                }
            }
            return result;
        }

        private static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Started && behaviour.isActiveAndEnabled && !behaviour.IsDestroyed)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        internal static void StepCoroutines(MonoBehaviour behaviour, bool endOfFrame)
        {
            foreach (Coroutine coroutine in behaviour.Coroutines.ToArray())
            {
                // The coroutines of an inactive object are only paused and go on once it is active
                // again; Unity stops them when the object is deactivated.
                if (behaviour.IsDestroyed || !behaviour.gameObject.activeInHierarchy)
                {
                    return;
                }
                if (IsWaiting(coroutine.Waiting, endOfFrame))
                {
                    continue;
                }
                if (!Step(coroutine))
                {
                    behaviour.Coroutines.Remove(coroutine);
                }
            }
        }

        // Runs a coroutine on to its next yield; returns false when it has ended
        internal static bool Step(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                coroutine.Done = true;
                return false;
            }
            object current = coroutine.Routine.Current;
            coroutine.Waiting = current is WaitForSeconds wait ? (object)(Time.time + wait.Seconds) : current;
            return true;
        }

        private static bool IsWaiting(object waiting, bool endOfFrame)
        {
            switch (waiting)
            {
                case WaitForEndOfFrame _:
                    return !endOfFrame;
                case float wakeTime:
                    return endOfFrame || Time.time < wakeTime;
                case Coroutine inner:
                    return endOfFrame || !inner.Done;
                case AsyncOperation operation:
                    return endOfFrame || !operation.isDone;
                default:
                    return endOfFrame;
            }
        }

        // Trigger colliders that overlap (bounds in world space) get OnTriggerEnter once, and OnTriggerExit once when apart
        private static void Triggers(List<Collider> colliders)
        {
            colliders.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
            Bounds[] bounds = colliders.ConvertAll(Physics.WorldBounds).ToArray();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!colliders[i].isTrigger)
                {
                    continue;
                }
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // No Rigidbody is needed on either collider, whereas Unity sends trigger
                    // messages only when at least one of the two has one.
                    if ((!b.isTrigger || j > i) && a.gameObject != b.gameObject && Overlap(a, bounds[i], b, bounds[j]))
                    {
                        touching.Add(j > i ? (a, b) : (b, a));
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (!s_Touching.Contains((a, b)))
                {
                    SendTrigger(a, b, "OnTriggerEnter");
                }
            }
            foreach ((Collider a, Collider b) in s_Touching)
            {
                if (!touching.Contains((a, b)))
                {
                    SendTrigger(a, b, "OnTriggerExit");
                }
            }
            s_Touching.Clear();
            s_Touching.UnionWith(touching);
        }

        private static bool Overlap(Collider a, Bounds x, Collider b, Bounds y)
        {
            if (a is SphereCollider && b is SphereCollider)
            {
                return Vector3.Distance(x.center, y.center) <= x.extents.x + y.extents.x;
            }
            // Any pair other than two spheres is tested as axis-aligned world bounds, so rotated
            // or rounded colliders may count as touching where Unity's exact shapes do not.
            return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y && x.min.z <= y.max.z && y.min.z <= x.max.z;
        }

        private static void SendTrigger(Collider a, Collider b, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                if (self == null || other == null)
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in self.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (behaviour.isActiveAndEnabled)
                    {
                        Messages.Send(behaviour, message, other);
                    }
                }
            }
        }
    }
}
