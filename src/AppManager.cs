/*
 * Runs the game's life cycle in the default scene. Start refreshes the food and day texts and has
 * GrowManager update the bird's size, in one of two ways depending on whether the bird is new. It
 * leaves the waiting state once the server notice check answers. Once state is DIE, Update shows
 * the farewell dialog a single time; confirming it resets food, growth and the bird's type, then
 * reloads the default scene. Confirming ShowNewDialog's dialog opens a copy of the name input
 * panel.
 */
using UnityEngine;

public class AppManager : MonoBehaviour
{
    public enum STATE
    {
        NORMAL,
        CANT_UPDATE_WAITING,
        DIE,
        RESET,
    }

    // Nothing updates from real time until the boot's notice check answers.
    public STATE state = STATE.CANT_UPDATE_WAITING;
    public GameObject nameInputPanelPrefab;

    FoodManager foodManager;
    GrowManager growManager;
    Player player;

    void Start()
    {
        foodManager = FindObjectOfType<FoodManager>();
        growManager = FindObjectOfType<GrowManager>();
        player = FindObjectOfType<Player>();

        foodManager.updateFoodText();
        growManager.updateDayText();
        // Player.Start runs after this, so a type of 0 here means the bird is new.
        if (player.GetPlayerType() != 0)
        {
            growManager.updatePlayerSizeAndDispDialog();
        }
        else
        {
            growManager.updatePlayerSizeOnly();
        }

        ServerNotice.Instance.CheckServerNotice((bool isShown) =>
        {
            // A death found meanwhile is kept.
            if (state == STATE.CANT_UPDATE_WAITING)
            {
                state = STATE.NORMAL;
            }
        });
    }

    void Update()
    {
        if (state != STATE.DIE)
        {
            return;
        }
        // Moving on from DIE before showing the dialog keeps Update from showing it again on every
        // frame while it is open.
        state = STATE.RESET;
        SetDialogNomralLabel();
        DialogManager.Instance.ShowSubmitDialog(StringMasterManager.Instance.Get("DIALOG_DIE_TITLE"), StringMasterManager.Instance.Get("DIALOG_DIE_BODY"), (bool result) =>
        {
            foodManager.reset();
            growManager.reset();
            player.ResetPlayerType();
            Application.LoadLevel("default");
        });
    }

    public void ShowNewDialog()
    {
        SetDialogNomralLabel();
        DialogManager.Instance.ShowSubmitDialog(StringMasterManager.Instance.Get("DIALOG_NEW_TITLE"), StringMasterManager.Instance.Get("DIALOG_NEW_BODY"), (bool result) =>
        {
            Instantiate(nameInputPanelPrefab, transform.position, Quaternion.identity);
        });
    }

    public void SetDialogNomralLabel()
    {
        DialogManager.Instance.SetLabel(StringMasterManager.Instance.Get("DIALOG_OK"));
    }
}
