using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    static readonly string[] Rarities = { "Trash", "Common", "Uncommon", "Rare", "Epic", "Legend" };
    static readonly string[] RarityColors = { "9d9d9d", "ffffff", "1eff00", "0070dd", "a335ee", "ff8000" };

    /// <summary>
    /// The asset form of a display name: lower case, spaces as hyphens, e.g. "Whirl Wind" gives
    /// "whirl-wind".
    /// </summary>
    public static string ConvertName(this string name)
    {
        return name.Trim().ToLower().Replace(' ', '-');
    }

    /// <summary>
    /// Stars 1 to 6 name the rarities Trash to Legend; other values are clamped into that range.
    /// </summary>
    public static string ConvertStarToRarityNoColor(this int star)
    {
        return Rarities[Mathf.Clamp(star, 1, Rarities.Length) - 1];
    }

    public static string DisplayNameWithColor(this string name, int star)
    {
        return "[" + RarityColors[Mathf.Clamp(star, 1, RarityColors.Length) - 1] + "]" + name + "[-]";
    }

    public static string DisplayNameWithRarity(this string name, int star)
    {
        return (star.ConvertStarToRarityNoColor() + " " + name).DisplayNameWithColor(star);
    }

    /// <summary>
    /// Materials and stones are shown in the common colour.
    /// </summary>
    public static string DisplayMiscName(this string name)
    {
        return name.DisplayNameWithColor(2);
    }

    /// <summary>
    /// Index of the item type with this id, or -1.
    /// </summary>
    public static int ContainsItem(this List<ItemType> list, string id)
    {
        return list.FindIndex(itemType => itemType.ID == id);
    }

    /// <summary>
    /// Turns to face the target on the ground plane, keeping the transform upright.
    /// </summary>
    public static void LookAtTarget(this Transform trans, Vector3 target)
    {
        target.y = trans.position.y;
        trans.LookAt(target);
    }

    public static void SetPositionY(this Transform trans, float y)
    {
        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    public static void Move(this Transform trans, Vector3 delta)
    {
        trans.localPosition += delta;
    }

    public static void Move(this Rigidbody body, Vector3 delta)
    {
        body.MovePosition(body.position + delta);
    }
}
