/*
 * Joins a byte list as decimal numbers, each followed by a space, so [1, 20] gives "1 20 ".
 */
using System.Collections.Generic;

public static class ListExtensions {
    public static string GetByteString(this List<byte> list) {
        string str = "";
        for (int i = 0; i < list.Count; i++) {
            str += list[i].ToString() + " ";
        }
        return str;
    }
}
