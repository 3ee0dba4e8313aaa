/*
 * A ScrollRect subclass that adds no members of its own.
 */
using UnityEngine.UI;

public class ScrollRectEx : ScrollRect
{
}
