// Stand-in for Unity's UI, Events, SceneManagement and EventSystems: only what the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0, 1); }
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            listeners.ForEach(call => call());
        }
    }
}

// Only so that the scripts' using lines compile.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.EventSystems
{
    public static class EventSystem
    {
    }
}
