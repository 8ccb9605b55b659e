// The start: does Unity's part for the scripts in src/. It registers the scenes "first", "push" and "default",
// built in code as the editor's scene files would hold them, loads "first", steps frames of fixed game time and
// takes the user's touches and clicks as typed commands, one a line.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// With exactly --notice-url and a URL, the notice URL becomes that URL plus
    /// Define.DEFAULT_SERVAER_PARAM; other arguments are ignored.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--notice-url")
        {
            Define.SERVER_NOTICE_URL = args[1] + Define.DEFAULT_SERVAER_PARAM;
        }
        Boot();
        System.Console.WriteLine("commands: wait SECONDS, tap X Y, click NAME, type TEXT, ok, show, quit");
        // Reads commands until input ends or the user quits; only quit saves PlayerPrefs to the
        // file, and end of input stops without that save.
        for (string line; (line = System.Console.ReadLine()) != null && Run(line);) { }
    }

    /// <summary>
    /// Reset ends every object, kept ones too. Load runs the builder at once, but the new scripts'
    /// Awake and Start wait for the first SceneManager.Step.
    /// </summary>
    public static void Boot()
    {
        SceneManager.Reset();
        SceneManager.builders["first"] = () => new GameObject("FirstSceneManager").AddComponent<FirstSceneManager>();
        SceneManager.builders["push"] = () => new GameObject("PushSceneManager").AddComponent<PushSceneManager>();
        SceneManager.builders["default"] = BuildDefaultScene;
        SceneManager.Load("first");
    }

    static void BuildDefaultScene()
    {
        // While makingPrefabs is true, new objects stay out of the scene, so the prefabs are never
        // found, started or updated; only their Instantiate copies are.
        GameObject.makingPrefabs = true;
        var foodPrefab = new GameObject("food");
        foodPrefab.AddComponent<Food>();
        var tapEffectPrefab = new GameObject("tap_effect");
        var panelPrefab = new GameObject("NameInputPanel");
        var panel = panelPrefab.AddComponent<NameInputPanel>();
        // These controls are children of the panel prefab; Instantiate points each copy's target
        // and inputField at the copied panel and field, so a copy's controls drive that copy.
        panel.inputField = Control<InputField>("InputField", panel, "OnTextChange", panelPrefab);
        Control<Button>("ok", panel, "OnButtonClick", panelPrefab, "ok");
        Control<Button>("cancel", panel, "OnButtonClick", panelPrefab, "cancel");
        GameObject.makingPrefabs = false;

        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("TimeManager").AddComponent<TimeManager>();
        var foodManager = new GameObject("FoodManager").AddComponent<FoodManager>();
        foodManager.foodPrefab = foodPrefab;
        foodManager.foodText = new GameObject("food_text").AddComponent<Text>();
        var growManager = new GameObject("GrowManager").AddComponent<GrowManager>();
        growManager.dayText = new GameObject("day_text").AddComponent<Text>();
        growManager.sizeText = new GameObject("size_text").AddComponent<Text>();
        // Show reports this button hidden once it is inactive or destroyed, since GameObject.Find
        // sees only live, active objects.
        growManager.poolChangeButton = Control<Button>("pool", growManager, "incrementPoolLv");
        new GameObject("BgmManager").AddComponent<BgmManager>();
        new GameObject("CameraFade").AddComponent<CameraFade>();
        new GameObject("AppManager").AddComponent<AppManager>().nameInputPanelPrefab = panelPrefab;

        var bird = new GameObject("player");
        var player = bird.AddComponent<Player>();
        player.nameText = new GameObject("name_text").AddComponent<Text>();
        player.tapEffectPrefab = tapEffectPrefab;
        bird.AddComponent<Animator>();
        bird.AddComponent<Collider2D>();
        // The beak is on the left while the x scale is positive.
        var beak = new GameObject("mouse_pos");
        beak.transform.parent = bird.transform;
        // World position is the bird's position plus this offset times its scale: with the bird at
        // the origin, scale (1, 1) puts the beak at (-0.40, 0.20) and x scale -1 puts it at (0.40,
        // 0.20).
        beak.transform.localPosition = new Vector3(-0.4f, 0.2f, 0);
        growManager.player = bird;

        Control<Button>("tap_area", player, "OnUserTap");
        Control<Button>("food", foodManager, "PostFood");
    }

    /// <summary>
    /// argument becomes the method's only parameter, or there is none when it is null; without a
    /// parent the control is a top-level scene object.
    /// </summary>
    static T Control<T>(string name, MonoBehaviour target, string method, GameObject parent = null, string argument = null) where T : Selectable, new()
    {
        var control = new GameObject(name).AddComponent<T>();
        control.target = target;
        control.method = method;
        control.arguments = argument == null ? null : new object[] { argument };
        if (parent != null) control.transform.parent = parent.transform;
        return control;
    }

    // Runs one command; false once the user quits.
    public static bool Run(string line)
    {
        // Splits at the first space only, so type keeps the spaces in its text; an empty or
        // unknown command does nothing.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // Steps round(seconds / deltaTime) frames: with deltaTime 1/30, wait 1 runs 30
                // frames and wait 0.01 runs none; a value that is not a number throws
                // FormatException.
                for (int i = (int)System.Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Time.deltaTime); i > 0; i--) SceneManager.Step();
                break;
            case "tap":
                float[] xy = rest.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1], 0);
                // released is true only during this click, so code run by the click sees
                // GetMouseButtonUp as true and later frames do not.
                Input.released = true;
                Click("tap_area");
                Input.released = false;
                break;
            case "click":
                Click(rest);
                break;
            case "type":
                // There is a live InputField only while a copied name panel is in the scene; the
                // prefab's field never counts.
                var field = Object.FindObjectOfType<InputField>();
                if (field != null) field.text = rest.Replace("\\n", "\n");
                break;
            case "ok":
                // Press closes the newest dialog and calls its callback with true; on an empty
                // list it would throw.
                if (DialogManager.Instance.open.Count > 0) DialogManager.Instance.Press();
                break;
            case "show":
                Show();
                break;
            case "quit":
                PlayerPrefs.Save();
                return false;
        }
        return true;
    }

    static void Click(string name)
    {
        GameObject.Find(name)?.GetComponent<Button>()?.Click();
    }

    static void Show()
    {
        var output = System.Console.Out;
        output.WriteLine("scene: " + SceneManager.current);
        var bird = GameObject.Find("player");
        // The first and push scenes have no bird, so only the scene is printed.
        if (bird == null) return;
        foreach (string name in new[] { "food_text", "day_text", "size_text", "name_text" })
        {
            output.WriteLine(name + ": " + GameObject.Find(name).GetComponent<Text>().text);
        }
        output.WriteLine("bird: " + bird.transform.position + " scale " + bird.transform.localScale + " " + bird.GetComponent<Animator>().trigger);
        foreach (var food in Object.FindObjectOfType<FoodManager>().GetFoodObjList()) output.WriteLine("food: " + food.transform.position);
        output.WriteLine("pool button: " + (GameObject.Find("pool") != null ? "shown" : "hidden"));
        foreach (var dialog in DialogManager.Instance.open) output.WriteLine("dialog: " + dialog.text);
        output.WriteLine("fade: " + Object.FindObjectOfType<CameraFade>().color);
        var field = Object.FindObjectOfType<InputField>();
        if (field != null) output.WriteLine("name field: " + field.text);
    }
}
