/*
 * Opens a Facebook app-request dialog with a fixed title and message when InviteFriend is called.
 * The component listens for graph-request completions for as long as it exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using Common.Debugging;

public class FacebookInviteManager : MonoBehaviour
{
    public const string FACEBOOK_REQUEST_DIALOG = "apprequests";
    public const string FACEBOOK_DIALOG_TITLE_KEY = "title";
    public const string FACEBOOK_DIALOG_MESSAGE_KEY = "message";
    public const string FACEBOOK_INVITE_TITLE = "Invite friends to play PelriBex!";
    public const string FACEBOOK_INVITE_MESSAGE = "Play PelriBex with me.  An interesting new mobile puzzle game.";


    private void Start()
    {
        // Paired with the unsubscribe in OnDestroy, so the static event does not keep calling a
        // destroyed component.
        FacebookManager.graphRequestCompletedEvent += OnGraphRequestCompleted;
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        FacebookManager.graphRequestCompletedEvent -= OnGraphRequestCompleted;
    }

    public void InviteFriend()
    {
        Dictionary<string, string> dialogData = new Dictionary<string, string>();
        // The keys match the dialog's title and message parameters.
        dialogData[FACEBOOK_DIALOG_TITLE_KEY] = FACEBOOK_INVITE_TITLE;
        dialogData[FACEBOOK_DIALOG_MESSAGE_KEY] = FACEBOOK_INVITE_MESSAGE;

        FacebookCombo.showDialog(FACEBOOK_REQUEST_DIALOG, dialogData);
    }

    public void OnGraphRequestCompleted(object result)
    {

    }
}
