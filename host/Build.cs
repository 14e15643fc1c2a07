using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Short hands for building scenes and prefabs in code: objects, widgets, clickable buttons and
    /// animation clips (missing art is a blank placeholder: a clip is a name and a length).
    /// </summary>
    public static class Build
    {
        public static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

        public static UILabel Label(GameObject parent, string name, string text = "")
        {
            UILabel label = Go(name, parent).Add<UILabel>();
            label.text = text;
            return label;
        }

        public static UISprite Sprite(GameObject parent, string name, string spriteName = "")
        {
            UISprite sprite = Go(name, parent).Add<UISprite>();
            sprite.spriteName = spriteName;
            return sprite;
        }

        public static UIProgressBar Bar(GameObject parent, string name, float value = 1f)
        {
            UIProgressBar bar = Go(name, parent).Add<UIProgressBar>();
            bar.value = value;
            return bar;
        }

        /// <summary>An object that takes clicks (a collider), with the script T that answers them.</summary>
        public static T Clickable<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            GameObject go = Go(name, parent, active);
            go.Add<BoxCollider>();
            return go.Add<T>();
        }

        /// <summary>A button whose click calls a script's method by name, with parameters.</summary>
        public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, params object[] parameters)
        {
            UIButton button = Clickable<UIButton>(parent, name);
            button.onClick.Add(new EventDelegate(target, method, parameters));
            return button;
        }

        public static UIInput Input(GameObject parent, string name)
        {
            UIInput input = Go(name, parent).Add<UIInput>();
            input.label = Label(input.gameObject, "Label");
            return input;
        }

        /// <summary>Clips given as name, length pairs.</summary>
        public static Animation Clips(GameObject go, params object[] clips)
        {
            Animation animation = go.GetComponent<Animation>() ?? go.Add<Animation>();
            for (int i = 0; i + 1 < clips.Length; i += 2)
                animation.AddClip(new AnimationClip((string)clips[i], Convert.ToSingle(clips[i + 1])), (string)clips[i]);
            return animation;
        }

        public static AudioClip Sound(string name) { return new AudioClip(name) { length = 0.5f }; }

        public static ParticleSystem Particles(GameObject parent, string name)
        {
            return Go(name, parent).Add<ParticleSystem>();
        }
    }
}
