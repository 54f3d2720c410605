/*
 * Builds in code what the scene and prefab files would hold, registering one builder per scene
 * name and per prefab path. Each builder makes GameObjects with Make, adds the game's components
 * and fills their serialized fields, private ones through Engine.Set. Builders run inside
 * Engine.Build, so no Awake fires until the whole scene or prefab exists, with every field set
 * here already in place. Controls made with Control also enter Player.handlers, which is how a set
 * command reaches a script.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scenes and prefabs would hold in Unity: the objects, their serialized fields and the
/// controls' wiring, built in code, with blank placeholders for art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only stores builders. Calling it again replaces them by name, so a repeated Player.Start
    /// does not throw.
    /// </summary>
    public static void Register()
    {
        Engine.Scene("Start", () =>
        {
            var info = Make("GameInfo");
            // Placeholders fills only the clip and sprite fields, so the two audio sources and the
            // clip arrays are set explicitly afterwards.
            var gameInfo = Placeholders(info.AddComponent<GameInfo>());
            gameInfo.soundAudioSource = Make("Sound", info.transform).AddComponent<AudioSource>();
            gameInfo.musicAudioSource = Make("Music", info.transform).AddComponent<AudioSource>();
            // Two sound clips and four music clips named by index, e.g. "musics[2]", so show and
            // AudioSource.Play print which one is used.
            gameInfo.sounds = Enumerable.Range(0, 2).Select(i => new AudioClip($"sounds[{i}]")).ToArray();
            gameInfo.musics = Enumerable.Range(0, 4).Select(i => new AudioClip($"musics[{i}]")).ToArray();
            var loaders = Make("SceneLoaders");
            var view = Make("LoadingView", loaders.transform);
            view.AddComponent<LoadingView>().loadImg = Make("LoadImage", view.transform);
            Engine.Set(loaders.AddComponent<SceneLoaders>(), "loadingView", view.GetComponent<LoadingView>());
            Make("Umeng").AddComponent<UmengAndroidLifeCycleCallBack>();
            Make("StartScenes").AddComponent<StartScenes>();
        });
        Engine.Scene("Home", () =>
        {
            var canvas = Canvas();
            canvas.AddComponent<TALNOBEX>();
            var share = Placeholders(canvas.AddComponent<ShareForIOS>());
            share.site = "apps.studio.example/app/";
            share.appId = "id1000000001";
            Label(canvas, "StartButton", "start", 0, -200);
            Label(canvas, "QuitButton", "quit", 0, -350);
            var message = canvas.AddComponent<Message>();
            // The input is parented to the panel, so hiding the panel also hides the input from
            // the click and set searches.
            message.messageObj = Make("MessagePanel", canvas.transform, 0, 200);
            message.inputField = Make("MessageInput", message.messageObj.transform).AddComponent<InputField>();
        });
        Engine.Scene("Game", () =>
        {
            Make("Camera").AddComponent<ShakeCamera>();
            var canvas = Canvas();
            // Placeholders fills GameManager's Sprite and AudioClip fields; the backgrounds array
            // is not a Sprite field, so it is set below.
            var manager = Placeholders(canvas.AddComponent<GameManager>());
            var background = Make("Background", canvas.transform).AddComponent<Image>();
            manager.groundObjects = Make("Ground", canvas.transform).transform;
            var score = Make("Score", canvas.transform, 0, 480).AddComponent<Text>();
            score.text = "0";
            var scoreParticles = Make("ScoreParticles", score.transform).AddComponent<ParticleSystem>();
            var destroyParticle = Make("DestroyParticle", canvas.transform).AddComponent<DestroyParticle>();
            Engine.Set(destroyParticle, "particle", destroyParticle.gameObject.AddComponent<ParticleSystem>());
            var lockAnchor = Make("LockAnchor", canvas.transform, -900, 480).transform;
            // The home and setting buttons start on the lock's spot (-900, 480), with their
            // anchors at -750 and -600. backgrounds holds one sprite per PlayType in enum order,
            // so backgrounds[3] is "backgrounds[SETARIA]".
            Set(manager, ("background", background), ("scoreText", score), ("scoreParticleSystem", scoreParticles),
                ("destroyParticle", destroyParticle), ("lockAnchor", lockAnchor),
                ("lockIcon", Make("Lock", canvas.transform, -900, 480).AddComponent<Image>()),
                ("gHome", Make("HomeButton", canvas.transform, -900, 480)),
                ("homeAnchor", Make("HomeAnchor", canvas.transform, -750, 480).transform),
                ("gSetting", Make("SettingButton", canvas.transform, -900, 480)),
                ("settingAnchor", Make("SettingAnchor", canvas.transform, -600, 480).transform),
                ("backgrounds", Enum.GetNames<PlayType>().Select(n => new Sprite($"backgrounds[{n}]")).ToArray()));
        });
        Engine.Prefab("Prefab/SettingDialog", parent =>
        {
            var dialog = Make("SettingDialog", parent);
            var setting = dialog.AddComponent<Setting>();
            string[] labels = { "count", "speed", "music", "sound", "vibration" };
            // Five labels down the left at x -300 and y 300, 180, 60, -60 and -180 (300 - 120 *
            // i).
            for (int i = 0; i < labels.Length; i++) Label(dialog, labels[i] + "Label", labels[i], -300, 300 - 120 * i);
            var group = Make("MusicGroup", dialog.transform, 0, -320).AddComponent<ToggleGroup>();
            // Four toggles named "0" to "3" in MusicGroup, all wired to this dialog's
            // OnBGMusicSelect. "set 2 on" turns toggle 2 on, the group turns the other three off,
            // and then the handler runs.
            for (int i = 0; i < 4; i++) Control<Toggle>(group.gameObject, i.ToString(), setting.OnBGMusicSelect).group = group;
            // The names, ElementSilder and ElementSpeedSilder included, must match Setting's
            // fields exactly.
            Set(setting, ("musicToggleGroup", group),
                ("ElementSilder", Control<Slider>(dialog, "Count", setting.SetElementCount)),
                ("ElementText", Make("CountText", dialog.transform).AddComponent<Text>()),
                ("ElementSpeedSilder", Control<Slider>(dialog, "Speed", setting.SetElementSpeed)),
                ("ElementSpeedText", Make("SpeedText", dialog.transform).AddComponent<Text>()),
                ("musicToggle", Control<Toggle>(dialog, "MusicToggle", setting.SetIsMusic)),
                ("audioToggle", Control<Toggle>(dialog, "SoundToggle", setting.SetIsAudio)),
                ("shockToggle", Control<Toggle>(dialog, "ShockToggle", setting.SetIsShock)));
            return dialog;
        });
        // One prefab per PlayType, at "Prefab/Element/" plus the enum name, e.g.
        // "Prefab/Element/SETARIA".
        foreach (var type in Enum.GetValues<PlayType>())
        {
            Engine.Prefab("Prefab/Element/" + type, parent =>
            {
                var element = Make(type.ToString(), parent);
                var skeleton = Make("Skeleton", element.transform).AddComponent<SkeletonGraphic>();
                // Track 0 loops the lowercased type name, e.g. "setaria", which show prints.
                skeleton.AnimationState.SetAnimation(0, type.ToString().ToLower(), true);
                var toys = element.AddComponent<Toys>();
                Set(toys, ("skeletonGraphic", skeleton), ("layout", Make("Layout", element.transform)));
                toys.particleSystems = element.AddComponent<ParticleSystem>();
                // Only SETARIA elements get an AudioSource and Setaria, which the tap command
                // checks before Toys.
                if (type == PlayType.SETARIA)
                {
                    element.AddComponent<AudioSource>().clip = new AudioClip("setaria");
                    element.AddComponent<Setaria>().setaria = skeleton.gameObject;
                }
                return element;
            });
        }
    }

    /// <summary>
    /// The object joins Engine.objects on creation. The position is set after parenting, so x and y
    /// are relative to the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static GameObject Canvas()
    {
        var canvas = Make("Canvas");
        canvas.tag = "UICanvas";
        return canvas;
    }

    static void Label(GameObject parent, string name, string key, float x, float y)
    {
        var label = Make(name, parent.transform, x, y);
        label.AddComponent<Text>();
        label.AddComponent<LangTxt>().key = key;
    }

    /// <summary>A control and the handler the prefab wires it to, which Player.Run calls after a set.</summary>
    static T Control<T>(GameObject parent, string name, Action handler) where T : Component, new()
    {
        var control = Make(name, parent.transform).AddComponent<T>();
        // Keyed by GameObject, so a second instance of the dialog adds its own controls, each
        // delegate bound to that instance's Setting.
        Player.handlers[control.gameObject] = handler;
        return control;
    }

    static void Set(Component target, params (string field, object value)[] fields)
    {
        // A name with no field makes GetField return null and SetValue throw, which fails the
        // whole build.
        foreach (var (field, value) in fields) Engine.Set(target, field, value);
    }

    /// <summary>Every Sprite or AudioClip field gets a blank placeholder named after it.</summary>
    static T Placeholders<T>(T target)
    {
        // The static type T is reflected, so private fields of base classes are not returned. Only
        // fields whose type is exactly AudioClip or Sprite are set, not arrays of them.
        foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(target, new AudioClip(field.Name));
            // Each placeholder carries its field's name, which show and AudioSource.Play print.
            if (field.FieldType == typeof(Sprite)) field.SetValue(target, new Sprite(field.Name));
        }
        return target;
    }
}
