using UnityEngine;

/// <summary>
/// Whether chat is open; the chat panel switches it on while shown.
/// </summary>
public class ChatSystem : MonoSingleton<ChatSystem>
{
    public bool canChat;
}
