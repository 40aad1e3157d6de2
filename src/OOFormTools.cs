/*
 * Static helpers that read and write whole text files as UTF-16 and make sure a directory exists.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class OOFormTools{	
    public static string ReadFileText(string pathName){
        string txtString = string.Empty;
    	//讀取檔案
    	if(File.Exists(pathName)){
        	// Reads as UTF-16 little-endian, but a byte-order mark in the file takes precedence.
        	StreamReader streamReader = new StreamReader(File.Open(pathName,FileMode.Open),Encoding.Unicode);
            string lineString = string.Empty;
            string totalString = string.Empty;
            // Lines are rejoined with "\n" and the last one is trimmed, so "a\r\nb\r\n" comes back
            // as "a\nb".
            while((lineString = streamReader.ReadLine()) != null){
        		totalString += lineString + "\n";
        	}
        	if(totalString.Length > 0){
        		totalString = totalString.Substring(0,totalString.Length - 1);
        	}
        	streamReader.Close();
        	txtString = totalString;
        }
        else{
        	// A missing file is logged and gives an empty string, not null.
        	Debug.Log("Cannot Read File");
        }
        return txtString;
    }
    public static bool WriteFileText(string pathName , string textString){
    	// FileMode.Create truncates an existing file. The method returns true every time, and
    	// failures surface as exceptions.
    	StreamWriter streamWriter = new StreamWriter(File.Open(pathName,FileMode.Create),Encoding.Unicode);
    	streamWriter.Write(textString);
    	streamWriter.Close();
    	return true;
    }
    public static bool CheckDirectory(string pathName){
    	// Missing parent directories are created too; true is returned either way.
    	if(!Directory.Exists(pathName)){
    		Directory.CreateDirectory(pathName);
    	}
    	return true;
    }
}
