/*
 * Always builds a file-system save writer for the given filename.
 */
using UnityEngine;

public class SaveWritterFactory
{
    public static SaveWritter GetSaveWritter(string filename)
    {
        Debug.Log("Use filesystem save writter");
        return new FileSystemSaveWritter(filename);
    }
}
