/*
 * Each food checks every frame whether it has come within 0.01 units of the mouse_pos object. On
 * contact it raises hunger through FoodManager, leaves the food list and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Food : MonoBehaviour 
{

    float speed = 0.1f;
    float distance;
    GameObject mousePosObj;
    bool isStartDestroy;

    // Use this for initialization
    void Start () 
    {
        mousePosObj = GameObject.Find("mouse_pos");
   
        distance = 0.01f;

    }
	
	// Update is called once per frame
    void Update()
    {

        if (isStartDestroy) {
            return;
        }
        if (Vector2.Distance(transform.position, mousePosObj.transform.position) < distance)
        {
            FindObjectOfType<FoodManager>().EatFood();
            FindObjectOfType<FoodManager>().MinusCurrentFood(gameObject);
            
            StartCoroutine(DelayDestroy());
        }
    } 
    IEnumerator DelayDestroy()
    {
        // The flag stops any further Update from eating the same food before the destroy takes
        // effect.
        isStartDestroy = true;
        Destroy(gameObject);
        yield return null;
    }
}
