/*
 * Option sub list item type adding nothing to SubListMenu.
 */
using UnityEngine;


public class OptionSubListMenu : SubListMenu
{
}
