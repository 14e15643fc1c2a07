/*
 * Shows the server's chat log while the panel is open and allows chatting only during that time.
 * OnEnable turns chat on, empties the list and requests the log, and OnDisable turns chat off.
 * Each message is added as bold, colored rich text.
 */
using UnityEngine;

public class ChatPanel : MonoBehaviour
{
    public UITextList textList;
    private void OnEnable()
    {
        MonoSingleton<ChatSystem>.Instance.canChat = true;
        // The list is emptied before every request, so an enable or a retry never adds a second
        // copy of the log.
        textList.Clear ();
        MonoSingleton<ServerHelper>.Instance.GetChatLog((responseJSON, error) =>
        {
            if (error != null)
            {
                Messenger.Broadcast<string, System.Action>(Constants.NOTIFICATION_SHOW_ALERT_NOTICE_CALLBACK,
                        Localization.Get("Connection to server failed"), () =>
                        {
                            // A retry runs the whole enable path again, which sets the chat flag
                            // and clears the list before it requests again.
                            OnEnable();
                        });
                return;
            }

            foreach(JSONObject obj in responseJSON.list)
            {
                // Lines from the current character use a fixed color, and all other lines use the
                // color sent with the message.
                if(Account.Instance.CurrentCharacter.CharacterID == obj["character_id"].str)
                {
                    textList.Add ("[b]["+"0fb601"+"]"+obj["character_name"].str+"[-][/b]: "+obj["message"].str);
                }
                else
                {
                    textList.Add ("[b]["+obj["color"].str+"]"+obj["character_name"].str+"[-][/b]: "+obj["message"].str);
                }
            }
        });
    }

    void OnDisable()
    {
        MonoSingleton<ChatSystem>.Instance.canChat = false;
    }
}
