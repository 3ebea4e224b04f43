using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// takes in a score that has been reversed and converted to a percentage by GameOverAnimation 
/// this is then used to convert the score to a value of captions the player will be given
/// </summary>
public class CaptionCollection
{
    //Dictionay used to hold the percent key and the captions if present 
    private Dictionary<float, List<string>> _captionDict;

    public CaptionCollection()
    {
        _captionDict = new Dictionary<float, List<string>>();
        string[] file = LoadFile();

        float _key = -0.1f;
        List<string> _temp = new List<string>();                        

        for(int i = 0; i < file.Length; i++)
        {
            //Checks of empty becouse file split could potenulay be padded with blank lines this removes any errors 
            //caused by strings that have no content
           if(!string.IsNullOrEmpty(file[i].Trim()))
            {
                //Each line is split before or after equals sign check resource text file for int format
                string[] _strSplit = file[i].Split('=');
                float _currentKey = float.Parse(_strSplit[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);

                //Each sting any lines that have the correct initial key and a string not blank are then added into a list
                if(_currentKey != _key && _temp.Count == 0)
                {
                    _key = _currentKey;
                    _temp.Add(_strSplit[1].Trim());
                }
                else if(_currentKey != _key && _temp.Count > 0)
                { 
                    _captionDict.Add(_key, _temp);
                    _key = _currentKey;
                    _temp = new List<string>();
                    _temp.Add(_strSplit[1].Trim());
                }
                else if(_currentKey == _key)
                {
                    _temp.Add(_strSplit[1].Trim());
                }
                //To ensure for loop ends we need an end condition
                if (i == file.Length -1)
                {
                    _captionDict.Add(_key, _temp);
                }
            }
        }

        //The file may end with blank lines so the last group still needs adding
        if(_temp.Count > 0 && !_captionDict.ContainsKey(_key))
        {
            _captionDict.Add(_key, _temp);
        }
    }

    /// <summary>
    /// Reads the file into a string to be plit later in the constructor to the correct key value and associated photo names
    /// </summary>
    /// <returns>string[]</returns>
    private string[] LoadFile()
    {
        var file = (TextAsset)Resources.Load("TextResources/GameOverCaptions", typeof(TextAsset));
        return file.text.Split('\n');
    }

    /// <summary>
    /// Returns the string generated based on the property run by GameOverAnimation ths is called be OnGameOver()
    /// </summary>
    /// <param name="_percentCloseToBest">The players score to the best or a perfect score of the leasurer the better the score the more selections there will be for the caption </param>
    /// <returns>The selected caption to the resource folder</returns>
    public string ReturnCaption(float _percentCloseToBest)
    {
        float _previousKey = 0;
        int _loopCount = 0;

        //For the range created for the score to range this will loop thorung all of the keys and 
        foreach(float _key in _captionDict.Keys)
        {
            //If the percent of the score is >= than the previos key and less that the current key
            if(_percentCloseToBest >= _previousKey && _percentCloseToBest < _key)
            {
                if(_captionDict.ContainsKey(_previousKey))
                {
                    List<string> temp = _captionDict[_previousKey];
                    Debug.Log("Score % is : " + _percentCloseToBest + " and Key is " + _previousKey);
                    return temp[Random.Range(0, temp.Count)];
                }
            }
            //Once end is reached and the score is greater or equal to the last key return the last list of strings
            else if(_loopCount == _captionDict.Count - 1 && _percentCloseToBest >= _key)
            {
                if (_captionDict.ContainsKey(_key))
                {
                    List<string> temp = _captionDict[_key];
                    Debug.Log("Score % is : " + _percentCloseToBest + " and Key is " + _key);
                    Debug.Log("New High");
                    return temp[Random.Range(0, temp.Count)];
                }
            }
            //If none of these cases work this functions to representan edge case [ _percentCloseToBest == 100 ] so the score is exaclt the same as the size of key 
            else if (_percentCloseToBest == 1 && _key == 1)
            {
                if(_captionDict.ContainsKey(_previousKey))
                { 
                    List<string> temp = _captionDict[_previousKey];
                    Debug.Log("Score % is : " + _percentCloseToBest + " and Key is " + _previousKey);
                    return temp[Random.Range(0, temp.Count)];
                }
            }
            //If none of the cases above determine the value then 
            else if (_percentCloseToBest == _key)
            {
                if (_captionDict.ContainsKey(_key))
                {
                    List<string> temp = _captionDict[_key];
                    Debug.Log("Score % is : " + _percentCloseToBest + " and Key is " + _key);
                    return temp[Random.Range(0, temp.Count)];
                }
            }
            else
            {
                _previousKey = _key;
            }

            _loopCount++;
        }

        return "Nope... Can't think of a thing to say!";
    }
}
