/*
 * Property attribute carrying two flags, IncludeSelf and IsList, set through its constructor; both
 * default to false.
 */
using UnityEngine;

public class SubclassAttribute : PropertyAttribute
{
    public bool IncludeSelf;
    public bool IsList;

    public SubclassAttribute(bool InIncludeSelf = false, bool InIsList = false) 
    {
        IncludeSelf = InIncludeSelf;
        IsList = InIsList;
    }
}
