// Stand-in for the iTween tween library: Hash, and MoveTo towards the given "x"/"y"/"z" at "speed" units a second,
// linear, moving the object a step each frame until it arrives.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 target;
    float speed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        Vector3 position = target.transform.position;
        tween.target = new Vector3(Get(args, "x", position.x), Get(args, "y", position.y), Get(args, "z", position.z));
        tween.speed = Get(args, "speed", 0);
    }

    static float Get(Hashtable args, string key, float defaultValue) => args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : defaultValue;

    void Update()
    {
        Vector3 rest = target - transform.position;
        float step = speed * Time.deltaTime;
        transform.position = rest.magnitude <= step ? target : transform.position + rest * (step / rest.magnitude);
    }
}
