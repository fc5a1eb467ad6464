/*
 * Editor helpers that write a package's levels to JSON text files under Assets/Data/text.
 * SortByNum writes them ordered by num to new_package.txt, and MinusMinusNum lowers each num by
 * one and writes them to the package's own file.
 */
using UnityEngine;
using Data;
using System.IO;
using System.Linq;

public class SortLevel
{
    public static void SortByNum(Package pack)
    {
        var newPack = pack.levels.OrderBy(l => l.num).ToList();
        string file = string.Format("Assets/Data/text/new_package.txt");
        File.WriteAllText(file, JsonFx.Json.JsonWriter.Serialize(newPack));
    }

    public static void MinusMinusNum(Package pack)
    {
        string file = string.Format("Assets/Data/text/" + pack.name + "_package.txt");
        var newPack = pack.levels.ToList();
       
        newPack.ForEach(l => l.num = l.num - 1);
        
        File.WriteAllText(file, JsonFx.Json.JsonWriter.Serialize(newPack));
        
    }
}
