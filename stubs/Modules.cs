// Stand-in for the Unity engine's modules that the game's scripts call (namespaces UnityEngine.AI,
// UnityEngine.UI and UnityEngine.SceneManagement): called members only. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    // No mesh: each frame the agent moves its transform straight toward destination, stopping there.
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed;

        void Update()
        {
            Vector3 way = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // The host's click runs the listeners.
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action call in listeners.ToList()) call(); }
        }
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene loads at the end of the frame; an unknown name is an error.
        public static void LoadScene(string sceneName)
        {
            if (!Host.scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            Host.loadRequested = sceneName;
        }
    }
}
