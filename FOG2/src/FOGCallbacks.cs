/*
 * Delegate shapes for the API's answers: a success flag, a user, ids, a texture, scores, a number
 * or JSON.
 */
using UnityEngine;

public delegate void BoolCallback(bool success);
public delegate void UserCallback(FOGUser user);
public delegate void IntegerArrayCallback(int[] ids);
public delegate void TextureCallback(Texture2D texture);
public delegate void ScoresCallback(FOGScore[] scores);
public delegate void DoubleCallback(double value);
public delegate void JSONCallback(JSONObject json);
