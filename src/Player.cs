/*
 * Drives the creature on screen with a set of flags and a countdown timer checked in Update. Each
 * frame it first retargets to the nearest food, if food exists and it isn't pausing after a meal.
 * It then walks to a tapped point, moves toward its goal, or counts down an idle timer that picks
 * the next random walk, dash or idle animation. FoodManager's food list, the mouse_pos object and
 * FoodEatEnd, called when a food is eaten, link it to the feeding code. The name and a created
 * flag (player type) persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class Player : MonoBehaviour
{

    public Text nameText;
    public GameObject tapEffectPrefab;
    public List<GameObject> spritePrefabList = new List<GameObject>();


    float speed = 0.5f;
    float foodMoveSpeed = 3.3f;




    float moveTimer;





    [HideInInspector]
    public bool isFlip;

    FoodManager foodManager;

    string playerTypeSaveKey = "playerType";
    string playerNameSaveKey = "playerName";

    GameObject mousePosObj;


    /// <summary>
    /// Target of the current move, rewritten every frame while food exists.
    /// </summary>
    Vector3 goalPos;
    Vector3 tapPos;
    Vector3 tapGoalPos;



    bool isMoving;
    /// <summary>
    /// Set after eating. While it is true, food is not chased and the idle timer runs the 2 s eat
    /// pause.
    /// </summary>
    bool isFoodEatEndWait;

    bool isMoveToFood;
    bool isMoveToTapPos;
    bool isSleeping;
    bool isMoveFast = false;

    SpriteRenderer spriteRenderer;
    Animator anim;
    string currentAnimName;



    void Awake()
    {

        foodManager = FindObjectOfType<FoodManager>();

        anim = GetComponentInChildren<Animator>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();



    }

    void Start()
    {
        // Type 0 means no creature has been made yet, so this branch sets type 1 and the default
        // name and shows AppManager's new dialog.
        if(GetPlayerType() == 0)
        {
            SetPlayerType(1);
            string name = StringMasterManager.Instance.Get("DEFAULT_NAME");
            SetPlayerName(name);
            SetPlayerGraphic();
            EndMove();
            FindObjectOfType<AppManager>().ShowNewDialog();
        }
        else
        {


            SetPlayerGraphic();
            UpdatePlayerNameText();
            // Integer Range excludes 20, so the creature starts asleep with a chance of 1 in 20.
            int randomSleep = UnityEngine.Random.Range(0, 20);
            if (randomSleep == 0)
            {
                StartSleep();
            }
            else
            {
                EndMove();
            }
        }
    }

    void Update()
    {




        // Cleared each frame and set again below only while food exists, so it never outlives the
        // food list.
        isMoveToFood = false;
        if (GetPlayerType() == 0)
        {
            return;

        }

        if (foodManager.IsFoodExist() && !isFoodEatEndWait)
        {



            // Called every frame so the target follows the nearest food as it falls.
            // SetPlayerAnimation ignores the repeated Dash request.
            StartMoveToFood();

            isMoveToFood = true;
            // Food cancels a walk to a tapped point.
            isMoveToTapPos = false;
        }



        if (isMoveToTapPos)
        {

            // Tap moves take priority over the other branches and end within 0.1 units of the
            // target.
            transform.position = Vector2.MoveTowards(transform.position, goalPos, foodMoveSpeed * Time.deltaTime);
            if (Vector2.Distance(transform.position, goalPos) <= 0.1f)
            {
                isMoveToTapPos = false;
                EndMove();
            }
        }
        else if (isMoving && !isFoodEatEndWait)
        {
            float _speed = speed;
            if (isMoveToFood || isMoveFast)
            {
                _speed = foodMoveSpeed;
            }


            transform.position = Vector2.MoveTowards(transform.position, goalPos, _speed * Time.deltaTime);


            // A food chase has no arrival check; it ends when Food calls FoodEatEnd on contact.
            if (!isMoveToFood)
            {
                if ((transform.position - goalPos).magnitude <= 0.1f)
                {
                    EndMove();
                }
            }


        }
        else
        {

            moveTimer -= Time.deltaTime;
            // タイマーが0を下回ったら次の状態に遷移する  
            if (moveTimer <= 0)
            {


                // When the eat pause is over, go idle instead of rolling a random move.
                if (isFoodEatEndWait)
                {
                    isFoodEatEndWait = false;
                    EndMove();
                }
                else
                {

                    // A roll of 0 in 0-24 dashes (1 in 25), 1-3 walks (3 in 25), and the rest idle
                    // again (21 in 25).
                    int randMoveType = UnityEngine.Random.Range(0, 25);

                    if (randMoveType < 1)
                    {
                        StartMoveRandom(true);
                    }
                    else if (randMoveType < 4)
                    {
                        StartMoveRandom();
                    }
                    else
                    {
                        EndMove();
                    }
                }

            }


        }





    }



    void StartMoveRandom(bool isFast = false)
    {

        isMoving = true;



        if (isFast)
        {

            SetPlayerAnimation("Dash");


            isMoveFast = true;
        }
        else
        {
            SetPlayerAnimation("Walk");
            isMoveFast = false;
        }



        // ランダムに次の移動先を指定
        float randomX;
        float randomY;

        // Samples until the horizontal distance is at least the vertical one, so moves lean
        // sideways. After 100 rejected samples the last one is used.
        int counter = 0;
        while (true)
        {
            randomX = UnityEngine.Random.Range(-2.8f, 2.8f);
            randomY = UnityEngine.Random.Range(-4.5f, 2.9f);
            if (Mathf.Abs(randomX - transform.position.x) >= Mathf.Abs(randomY - transform.position.y))
            {
                break;
            }
            else
            {
                counter++;

                if (counter > 100)
                {
                    break;
                }
            }

        }

        goalPos = new Vector3(randomX, randomY, -0.1f);






        // isFlip is true when the goal lies to the right. The branches keep scale x negative
        // exactly when isFlip is true, flipping only on a sign mismatch.
        isFlip = goalPos.x > transform.position.x;
        if (isFlip)
        {
            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            }

        }
        else
        {
            if (!isFlip)
            {
                if (transform.localScale.x < 0)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                }

            }
        }

    }

    void StartMoveToFood()
    {
        isMoving = true;


        SetPlayerAnimation("Dash");




        // Update calls this only when IsFoodExist is true, so index 0 exists.
        List<GameObject> foodObjList = foodManager.GetFoodObjList();
        float currentDistance = 0;
        float oldDistance = 0;
        GameObject targetFoodObj = foodObjList[0];
        foreach (GameObject foodObj in foodObjList)
        {
            currentDistance = Vector2.Distance(foodObj.transform.position, mousePosObj.transform.position);

            // Zero marks "no candidate yet". After that only a strictly closer food replaces the
            // target, so ties keep the earlier one.
            if ((oldDistance == 0) || (oldDistance > currentDistance))
            {
                oldDistance = currentDistance;
                targetFoodObj = foodObj;
            }
        }


        goalPos = targetFoodObj.transform.position;


        isFlip = goalPos.x > transform.position.x;
        if (isFlip)
        {
            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            }
        }
        else
        {
            if (!isFlip)
            {
                if (transform.localScale.x < 0)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                }
            }
        }


        // 目指す座標にズレをかける
        float xRate = 0;
        if (isFlip)
        {
            xRate = transform.position.x - mousePosObj.transform.position.x;
        }
        else
        {

            xRate = transform.position.x - mousePosObj.transform.position.x;
        }

        float yRate = transform.position.y - mousePosObj.transform.position.y;
        // The goal is the food plus (player - mouse_pos). Example: player at (1, 0), mouse_pos at
        // (0.6, 0.2) and food at (0, -1) give a goal of (0.4, -1.2).
        goalPos = new Vector3(goalPos.x + xRate, goalPos.y + yRate, goalPos.z);





    }


    void StartMoveToTapPos()
    {
        goalPos = tapGoalPos;
        isFlip = goalPos.x > transform.position.x;
        if (isFlip)
        {
            if (transform.localScale.x > 0)
            {
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            }
        }
        else
        {
            if (!isFlip)
            {
                if (transform.localScale.x < 0)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                }
            }
        }
        // Already at the tapped point: isMoving stays false, and Update's distance check clears
        // isMoveToTapPos on the next frame.
        if (Vector2.Distance(transform.position, goalPos) <= 0.1f)
        {
            return;
        }


        isMoving = true;


        SetPlayerAnimation("Dash");


    }


    void EndMove()
    {
        isMoving = false;

        SetMoveTimer();

        int random = UnityEngine.Random.Range(0, 30);



        string[] animNames = { "Wait", "Kyoro1", "Kyoro2", "Kyoro3", "Kyoro4", "Blink" };
        int animNameIndex = UnityEngine.Random.Range(0, animNames.Length);



        SetPlayerAnimation(animNames[animNameIndex]);

    }


    public void OnUserTap()
    {

        // Outside a press or release this frame, the previous tap position is reused.
        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            tapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        Vector3 tapEffectPos = new Vector3(tapPos.x, tapPos.y, 0);
        Instantiate(tapEffectPrefab, tapEffectPos, Quaternion.identity);

        // The tap effect still shows, but taps don't steer the creature while food exists or while
        // it sleeps.
        if (isMoveToFood || foodManager.IsFoodExist() || isSleeping)
        {
            return;
        }
        Collider2D collider = Physics2D.OverlapPoint(tapPos);
        // Tapping the creature itself plays its tap reaction instead of moving it.
        if (collider && collider.gameObject == gameObject)
        {
            StartTapAction();
            return;
        }

        // Clamps the target to x -2.9..2.9 and y -5.68..2.9.
        tapGoalPos = new Vector2(Mathf.Clamp(tapPos.x, -2.9f, 2.9f), Mathf.Clamp(tapPos.y, -5.68f, 2.9f));

        isMoveToTapPos = true;
        StartMoveToTapPos();



    }

    void StartTapAction()
    {


        string[] animNames = { "Amae" };
        int animNameIndex = UnityEngine.Random.Range(0, animNames.Length);



        SetPlayerAnimation(animNames[animNameIndex]);


        isMoving = false;
        isMoveToTapPos = false;
        // The idle branch of Update then waits 3 s before choosing the next action.
        moveTimer = 3;
        AudioManager.Instance.PlaySe("bird", 0.5f, 1f);
        // A second chirp plays 1.3 s later at a slightly higher pitch.
        StartCoroutine(DelayPlaySe(1.3f, "bird", 0.6f));

    }
    void StartSleep(){
        SetPlayerAnimation("Sleep");
        isMoving = false;
        // Sleep lasts 10-60 s of idle countdown, and OnUserTap ignores taps meanwhile.
        moveTimer = UnityEngine.Random.Range(10.0f, 60.0f);

    }

    void SetMoveTimer()
    {
        // タイマーを０．５秒〜３秒にランダムで設定 
        moveTimer = UnityEngine.Random.Range(0.5f, 3f);
    }


    public void FoodEatEnd()
    {
        SetPlayerAnimation("Eat");
        isFoodEatEndWait = true;
        isMoving = false;
        // The 2 s pause is counted in Update's idle branch, which then calls EndMove.
        moveTimer = 2;



        // Two eat sounds play, 0.1 s and 1 s after eating, only when BgmManager reports audio
        // available.
        if (FindObjectOfType<BgmManager>().IsBgmAbailable())
        {
            StartCoroutine(DelayPlaySe(0.1f, "eat", 1.5f));
            StartCoroutine(DelayPlaySe(1, "eat", 1.5f));
        }

    }

    IEnumerator DelayPlaySe(float delay, string se, float pitch = 1)
    {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.PlaySe(se, pitch, 1f);
    }



    // プレイヤータイプを取得
    public int GetPlayerType()
    {
        return PlayerPrefs.GetInt(playerTypeSaveKey, 0);
    }
    // プレイヤータイプを設定
    public void SetPlayerType(int typeIndex)
    {

        PlayerPrefs.SetInt(playerTypeSaveKey, typeIndex);
        PlayerPrefs.Save();



    }
    // プレイヤータイプをリセット
    public void ResetPlayerType()
    {
        SetPlayerType(0);
    }



    public void SetPlayerGraphic()
    {

        // StartMoveToFood measures from this object, so it must be found before food appears;
        // Start calls this in both branches.
        mousePosObj = GameObject.Find("mouse_pos");



    }

    // 名前をセット
    public string GetPlayerName()
    {

        return PlayerPrefs.GetString(playerNameSaveKey);
    }
    public void SetPlayerName(string name)
    {

        PlayerPrefs.SetString(playerNameSaveKey, name);
        PlayerPrefs.Save();
        UpdatePlayerNameText();


    }

    void UpdatePlayerNameText()
    {
        nameText.text = GetPlayerName();
    }


    void SetPlayerAnimation(string animName)
    {
        Debug.Log("SetPlayerAnimation:" + animName);


        // Skipping an unchanged name stops the trigger from firing again every frame during a
        // chase.
        if (currentAnimName == animName)
        {
            return;
        }
        // isSleeping follows the last animation set, so any other animation ends sleep.
        if (animName == "Sleep")
        {
            isSleeping = true;
        }
        else
        {
            isSleeping = false;
        }
        currentAnimName = animName;

        anim.SetTrigger(animName);
    
    }




}
