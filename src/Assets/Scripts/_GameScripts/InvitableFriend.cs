/*
 * Holds an id, display name and picture URL for one invitable friend.
 */
using UnityEngine;

public class InvitableFriend
{
    public string id = string.Empty;
    public string name = string.Empty;
    public string pictureUrl = string.Empty;
}
