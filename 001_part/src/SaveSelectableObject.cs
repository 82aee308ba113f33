/*
 * Save slot entry whose slot index is set in the inspector.
 */
using UnityEngine;

public class SaveSelectableObject : SelectableObject
{
    [SerializeField]
    private int _saveIndex = 0;

    public int saveIndex { get { return _saveIndex; } }
}
