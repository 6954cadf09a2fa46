// Stand-in for the Unity engine (UnityEngine.AsyncOperation and its request kinds): operations
// that complete at the end of the frame they were started in (a scene load also waits for
// allowSceneActivation), so that code yielding on them resumes the next frame like in Unity. As in
// Unity, a synchronous asset load first waits for the asset loads started before it: they are
// done when it returns.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        internal int m_ReadyFrame;
        internal bool m_Done;
        internal Action m_OnComplete;
        private bool m_AllowSceneActivation = true;

        public bool isDone => m_Done;

        public float progress
        {
            get
            {
                if (m_Done) return 1f;
                return Time.frameCount >= m_ReadyFrame && m_ReadyFrame > 0 ? 0.9f : 0f;
            }
        }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get => m_AllowSceneActivation;
            set => m_AllowSceneActivation = value;
        }

        // Starts the operation; onComplete runs when it completes (at the end of this frame).
        internal static T Begin<T>(T op, Action onComplete) where T : AsyncOperation
        {
            op.m_ReadyFrame = Math.Max(1, Time.frameCount);
            op.m_OnComplete = onComplete;
            s_Pending.Add(op);
            return op;
        }

        internal static void CompleteDue()
        {
            if (s_Pending.Count == 0) return;
            foreach (AsyncOperation op in s_Pending.ToArray())
            {
                if (Time.frameCount < op.m_ReadyFrame || !op.m_AllowSceneActivation) continue;
                // A synchronous load in an earlier completion may have completed it already.
                if (!s_Pending.Remove(op)) continue;
                Complete(op);
            }
        }

        // Called by the synchronous asset loads (Resources.Load, AssetBundle.LoadAsset): the asset
        // loads still pending complete first, in the order they were started.
        internal static void CompleteLoads()
        {
            foreach (AsyncOperation op in s_Pending.ToArray())
            {
                if (!(op is ResourceRequest) && !(op is AssetBundleRequest)) continue;
                if (!s_Pending.Remove(op)) continue;
                Complete(op);
            }
        }

        private static void Complete(AsyncOperation op)
        {
            try
            {
                op.m_OnComplete?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            op.m_Done = true;
        }

        internal static void ResetPending() => s_Pending.Clear();
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

}
