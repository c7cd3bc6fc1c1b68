// The engine's part of the start: the two scenes of the game as blank objects with the scripts that
// the scenes hold, and the setting that points NetConfig at a server on this machine.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Program calls PointNetConfig, then Register, then loads "EmptyScene"; building "Main" is left to
/// the builder registered here.
/// </summary>
public static class MainScene
{
    // Points every URL of NetConfig at the given server instead of the hosts the code names.
    public static void PointNetConfig(string httpUrl, string socketUrl)
    {
        NetConfig.HttpUrl = httpUrl;
        // ReportUrl is the bare base, while FeedbackUrl below adds a path: a base of X gives
        // X/report.
        NetConfig.ReportUrl = httpUrl;
        NetConfig.FeedbackUrl = httpUrl + "/report";
        NetConfig.messageServerHttpUrl = httpUrl;
        NetConfig.SocketUrl = socketUrl;
    }

    /// <summary>
    /// The lambda and BuildMain are only handed to EngineLoop here; no object is created until a
    /// builder runs.
    /// </summary>
    public static void Register()
    {
        EngineLoop.RegisterScene("EmptyScene", () => new GameObject("EmptyScene").AddComponent<EmptyScene>());
        EngineLoop.RegisterScene("Main", BuildMain);
    }

    static void BuildMain()
    {
        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.AddComponent<UIRoot>();
        Child(uiRoot, "exp");
        // Wire runs before havePeople and the wifi fields are read, because it is what fills such
        // fields with child objects while they are still null.
        Wire(uiRoot.AddComponent<UIRootController>());
        Child(uiRoot.GetComponent<UIRootController>().havePeople, "Label_info").AddComponent<UILabel>();
        UIRootController rootController = uiRoot.GetComponent<UIRootController>();
        foreach (GameObject wifi in new[] { rootController.wifiGood, rootController.wifiusual, rootController.wifibed }) Child(wifi, "num").AddComponent<UILabel>();
        Child(uiRoot, "label3").AddComponent<UILabel>();
        Child(uiRoot, "HpSliderPanel");
        Child(uiRoot, "Camera").AddComponent<Camera>().orthographic = true;
        Wire(uiRoot.AddComponent<UITimeController>());

        GameObject rig = new GameObject("cameraobj");
        GameObject cameraObj = Child(rig, "Main Camera");
        // Camera.main finds the camera by this tag; the Camera component itself is added below,
        // where CameraManager receives it.
        cameraObj.tag = "MainCamera";
        Child(cameraObj, "sky_plane");
        Child(cameraObj, "bgmusic").AddComponent<AudioSource>();
        // m_camera points at the Camera on the "Main Camera" child, not at the rig that holds
        // CameraManager.
        rig.AddComponent<CameraManager>().m_camera = cameraObj.AddComponent<Camera>();

        GameObject joyParent = new GameObject("joyparent");
        // The joysticks stay top-level objects rather than children of joyParent, so DataManager
        // holds each one by its own field.
        GameObject moveJoy = Joystick("MoveJoy");
        GameObject arrowJoy = Joystick("ArrowJoy");

        GameObject gameManager = new GameObject("GameManager");
        gameManager.AddComponent<ModeManager>();
        gameManager.AddComponent<RoomManager>();
        gameManager.AddComponent<KeyboardController>();
        gameManager.AddComponent<UmengManager>();
        gameManager.AddComponent<UmengUtils>();
        gameManager.AddComponent<ShareUtils>();

        DataManager dataManager = new GameObject("DataManager").AddComponent<DataManager>();
        dataManager.UIRoot = uiRoot;
        dataManager.camera = cameraObj;
        dataManager.joyparent = joyParent;
        dataManager.moveJoy = moveJoy;
        dataManager.arrowJoy = arrowJoy;
        // The Animation goes on the camera object itself, so a shake moves that object inside the
        // rig.
        dataManager.cameraShakeAni = cameraObj.AddComponent<Animation>();
        dataManager.ExpArticle = new GameObject("ExpArticle");
        dataManager.ExpArticle.AddComponent<UISlider>();
        dataManager.deviceObj = new GameObject("deviceObj");
        dataManager.deviceObj.AddComponent<DeviceListener>();
        dataManager.SkillObject = new GameObject("SkillObject");
        Child(dataManager.SkillObject, "skill1");
        // Child returns the new object, so the nested calls build the path
        // skill2/Panel/SlotMachine with SlotMachine on the innermost.
        Child(Child(Child(dataManager.SkillObject, "skill2"), "Panel"), "SlotMachine").AddComponent<SlotMachine>();
        Child(dataManager.SkillObject, "skill3");
        GameObject levelBg = Child(dataManager.gameObject, "level_bg");
        levelBg.AddComponent<UISprite>();
        dataManager.level = Child(levelBg, "level").AddComponent<UILabel>();
        // Wire runs after every field above is set, and it skips non-null fields, so the objects
        // built here are kept.
        Wire(dataManager);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // With false, the child keeps its default local position, rotation and scale, so it sits
        // exactly on its parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Joystick(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<EasyJoystick>();
        // joystickName equals the object name, "MoveJoy" or "ArrowJoy".
        go.AddComponent<MovingJoystick>().joystickName = name;
        return go;
    }

    // Fills each scene reference of a script that the scene sets and the code above did not, with
    // a blank object of the field's name (and the engine or NGUI component of the field's type).
    static void Wire(MonoBehaviour script)
    {
        // GetFields does not return private fields declared on base classes, so only the script's
        // own private fields and the public fields of the whole hierarchy are seen.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
            Type type = field.FieldType;
            // Fields already holding a value are kept, as are fields of any type that is not
            // GameObject or a Component from the assembly of GameObject. A string field, or a
            // component type from another assembly, stays as it is.
            if (field.GetValue(script) != null || (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(GameObject).Assembly))) continue;
            // The child is named exactly after the field, so a null field havePeople yields a
            // child "havePeople".
            GameObject go = Child(script.gameObject, field.Name);
            // A Transform cannot be added with AddComponent, so a Transform field gets the new
            // object's own transform instead.
            field.SetValue(script, type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.AddComponent(type));
        }
    }
}
