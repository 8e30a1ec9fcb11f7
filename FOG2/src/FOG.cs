/*
 * Wraps a remote game-service web API as a Unity singleton component. Initialise stores the app
 * credentials, restores a user id from the page's source URL or PlayerPrefs, and fetches an
 * encryption key and key id. Most public methods then follow one path: build a JSON payload with
 * the credentials, take an MD5 checksum of it plus the game id, usually encrypt it with Rijndael
 * under the fetched key, post it as a form with the key id and a user token, and start a coroutine
 * that waits on the WWW and turns the JSON reply into a callback value. The mode subdomain, the
 * key pair and the user object are shared by all these builders, so SetMode, and Initialise with a
 * true callback, must come before encrypted calls.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;

public class FOG : MonoBehaviour
{
	/// <summary>
	/// Only SetMode changes the mode string that request URLs use, so setting this field by itself
	/// does not change which host is contacted.
	/// </summary>
	public APIMode apiMode = APIMode.Sandbox;
	/// <summary>
	/// appKey and appId are set by Initialise and copied into the JSON payloads sent by the score,
	/// XP, event, storage, coin and login calls.
	/// </summary>
	private string appKey = string.Empty;
	private string appId = string.Empty;
	/// <summary>
	/// The host subdomain inserted into every request URL; it starts as sandbox until SetMode
	/// changes it.
	/// </summary>
	private string mode = "sandbox";
	public bool debugMode = true;
	public string gameId = string.Empty;
	public string language = "en";
	/// <summary>
	/// Shared user state: LoadUser and the login reply set its userId, and GenerateToken and the
	/// "not logged in" checks read it; zero means no user.
	/// </summary>
	public FOGUser user = new FOGUser();
	/// <summary>
	/// The key and its id are empty until OnReceivedKey fills them. The key text becomes the
	/// Rijndael key bytes, and the id is sent as the "key" form field.
	/// </summary>
	private string encryptionKey = string.Empty;
	private string encryptionKeyId = string.Empty;
	/// <summary>
	/// Read as UTF-8 to give the Rijndael IV. Its 32 characters give 32 bytes, which matches the
	/// 256-bit block size set in the encrypt and decrypt helpers.
	/// </summary>
	private string encryptionIV = "00000000000000000000000000000000";
	
	/// <summary>
	/// The literal text "null" is a marker, not a null reference. GoToURL replaces it with gameId
	/// when setGameName was never called.
	/// </summary>
	private string gameName = "null"; 
	
	/// <summary>
	/// This field is assigned only inside the API getter, so a FOG component placed in a scene by
	/// other means is not the instance that API returns.
	/// </summary>
	static FOG api = null;

	/// <summary>
	/// On first access, creates a new GameObject named "singleton" that carries a FOG component.
	/// DontDestroyOnLoad runs on every access, so the instance survives scene loads.
	/// </summary>
	public static FOG API {
		get {
			if (api == null) {
				Debug.Log("instantiate");
				GameObject gameObject = new GameObject();
				api = gameObject.AddComponent<FOG>();
				gameObject.name = "singleton";
			}
			DontDestroyOnLoad(api);
			return api;
		}
	}

	/// <summary>
	/// Fields are assigned before the key request so the callback can already rely on them. The
	/// callback receives true only once the key and id have been stored.
	/// </summary>
	public void Initialise(string applicationId, string applicationKey, string uniqueGameId, BoolCallback callback = null)
	{
		appId = applicationId;
		appKey = applicationKey;
		gameId = uniqueGameId;
		
		// Restores a user id before any request is built, so GenerateToken can produce a token for
		// calls made after initialisation.
		LoadUser();
		
		if (user.userId != 0)
		{
			this.debug("Loaded user: " + user.userId);
		}

		WWWForm form = new WWWForm();
		form.AddField("source", "unity");

		// Puts the timestamp in the path so each call uses a distinct URL. Because mode is read
		// here, SetMode must run before Initialise to target a non-sandbox host.
		WWW www = new WWW("https://" + mode + ".freeonlinegames.com/images/" + GetTimestamp() + ".png", form);
		StartCoroutine(OnReceivedKey(www, callback));
	}

	/// <summary>
	/// The reply is base64 text that decodes to UTF-8 JSON with "id" and "key" fields. If the
	/// request fails, the key fields stay unchanged and the callback receives false.
	/// </summary>
	IEnumerator OnReceivedKey(WWW www, BoolCallback callback = null)
	{
		yield return www;
		if (www.error == null)
		{
			// Convert.FromBase64String throws a FormatException if the body is not valid base64.
			// The coroutine then stops without calling the callback.
			byte[] encodedDataAsBytes = Convert.FromBase64String(www.text);
			string returnValue = UTF8Encoding.UTF8.GetString(encodedDataAsBytes);
			JSONObject json = new JSONObject(returnValue);
			encryptionKeyId = json["id"].ToString();
			encryptionKey = json["key"].str;
			
			this.debug("Encryption key received (" + encryptionKeyId + ")");
			
			if (callback != null)
			{
				callback(true);
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}

	public void setGameName(string name){
		this.gameName = name;
	}
	
	/// <summary>
	/// Builds a campaign-tagged link: utm_source is the host of Application.dataPath, and
	/// utm_campaign is gameName, or gameId when no name was set. For example, with gameName "racer"
	/// and language "en", the default URL gets
	/// "?utm_source=&lt;host&gt;&amp;utm_medium=unity-game&amp;utm_campaign=racer" appended.
	/// </summary>
	public void GoToURL(string url = "http://www.freeonlinegames.com")
	{	
		/*
		*	If gameName == "null" then send gameId to the url		 
		*	else we send gameName url using the referral url (hostname),
		*	then subdomain, lastly campaign as the gameName	
		*/
		string path = Application.dataPath;
		
		Uri uri = new Uri(path);
		
		// Fallback => Game Name is null? then use gameId
		if(this.gameName == "null"){
			// This overwrites the marker, so later calls keep using gameId even if gameId changes,
			// until setGameName is called again.
			this.gameName = gameId;
		}

		string utmFields="?utm_source="+uri.Host+"&utm_medium=unity-game&utm_campaign="+this.gameName;
		
		// For any language other than "en", the default domain is replaced by another domain
		// followed by "/<language>". A URL without that domain text is left unchanged.
		if(language != "en"){
			url = url.Replace("freeonlinegames.com","fog.com/" + language);
		}
		
		// The tracking query is appended with "?" no matter what the URL already contains.
		url += utmFields;
		
		Application.OpenURL(url);
	}
	
	public void GoToExternalURL(string url = "http://www.freeonlinegames.com")
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Maps each enum value to a subdomain; Live uses "www". A value not listed leaves mode as it
	/// was.
	/// </summary>
	public void SetMode(APIMode apiMode = APIMode.Sandbox)
	{
		if (apiMode == APIMode.Sandbox)
		{
			mode = "sandbox";
		}
		else if (apiMode == APIMode.Alpha)
		{
			mode = "alpha";
		}
		else if (apiMode == APIMode.Beta)
		{
			mode = "beta";
		}
		else if (apiMode == APIMode.Dev)
		{
			mode = "dev";
		}
		else if (apiMode == APIMode.Live)
		{
			mode = "www";
		}
	}
	
	public void SetLanguage(string languageCode)
	{
		this.language = languageCode;
	}
	
	/// <summary>
	/// Sends the key id, a token and the source in a POST, with the user id in the query string.
	/// The double id is formatted with its default ToString.
	/// </summary>
	public void GetUser(double userId, UserCallback callback = null)
	{
		print("FOG.GetUser");
		WWWForm form = new WWWForm();
		form.AddField("key", encryptionKeyId);
		form.AddField("source", "unity");
		form.AddField("token", GenerateToken());
		
		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/user/view?id=" + userId, form);
		StartCoroutine(OnGetUser(www, callback));
	}

	/// <summary>
	/// Any reply containing "error" yields null. Otherwise the fields under "message" fill a new
	/// local FOGUser, which is passed to the callback while the shared user field is left
	/// untouched.
	/// </summary>
	IEnumerator OnGetUser(WWW www, UserCallback callback)
	{
		yield return www;
		print("FOG.OnGetUser");
		Debug.Log(www.text);
		if (www.error == null)
		{
			
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(null);
				}
				
			}else{
				print("FOG.OnGetUser gets user data");
				FOGUser user = new FOGUser();
				
				// Each field is parsed in its own try block, so a missing or malformed value falls
				// back to 0 or "" without dropping the others. Removing quotes lets both "42" and
				// 42 parse to 42.
				try{ user.userId = (json["message"]["uid"] == null) ? 0 : Convert.ToInt32(json["message"]["uid"].ToString().Replace("\"", "")); } catch { user.userId = 0; }
				try{ user.userName = (json["message"]["username"] == null) ? "" : json["message"]["username"].ToString().Replace("\"", ""); } catch { user.userName = ""; }
				try{ user.xp = (json["message"]["xp"] == null) ? 0 : Convert.ToInt32(json["message"]["xp"].ToString().Replace("\"", "")); } catch { user.xp = 0; }
				try{ user.country = (json["message"]["country"] == null) ? "" : json["message"]["country"].ToString().Replace("\"", ""); } catch { user.country = ""; }
				try{ user.coins =(json["message"]["coins"] == null) ? 0 : Convert.ToInt32(json["message"]["coins"].ToString().Replace("\"", "")); } catch { user.coins = 0; }
				
				print("Received " + user.ToString());
				
				if (callback != null)
				{
					callback(user);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(null);
			}
			print("Web request failed: " + www.error);
		}
	}
	
	public void GetUserFollowing(double userId, IntegerArrayCallback callback = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("key", encryptionKeyId);
		form.AddField("source", "unity");
		form.AddField("token", GenerateToken());
		
		// This WWW is created without the form, so the request goes out as a GET carrying only the
		// id in its query string.
		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/user/following?id=" + userId);
		StartCoroutine(OnGetUserFollowing(www, callback));
	}
	
	/// <summary>
	/// Reads message.following as a JSON array of numbers. An error reply or a failed request
	/// yields null, and an empty array yields a zero-length int array.
	/// </summary>
	IEnumerator OnGetUserFollowing(WWW www, IntegerArrayCallback callback)
	{
		yield return www;
		debug(www.text);
		if (www.error == null)
		{
			
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(null);
				}
				
			}
			else
			{	
				int[] following = new int[json["message"]["following"].list.Count];
				
				int i = 0;
				foreach(JSONObject follower in json["message"]["following"].list)
				{
					// The numeric value is cast to int, so a value such as 12.0 becomes 12 and any
					// fraction is dropped.
					following[i] = (int)follower.n;
					++i;
				}
				
				if (callback != null)
				{
					callback(following);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(null);
			}
			print("Web request failed: " + www.error);
		}
	}
	
	
	public void GetUserFollowed(double userId, IntegerArrayCallback callback = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("key", encryptionKeyId);
		form.AddField("source", "unity");
		form.AddField("token", GenerateToken());
		
		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/user/followers?id=" + userId);
		StartCoroutine(OnGetUserFollowed(www, callback));
	}
	
	/// <summary>
	/// Same shape as OnGetUserFollowing, but it reads the "followers" array under "message".
	/// </summary>
	IEnumerator OnGetUserFollowed(WWW www, IntegerArrayCallback callback)
	{
		yield return www;
		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(null);
				}
				
			}
			else
			{
				int[] followed = new int[json["message"]["followers"].list.Count];
				
				int i = 0;
				foreach(JSONObject follower in json["message"]["followers"].list)
				{
					followed[i] = (int)follower.n;
					++i;
				}
				
				if (callback != null)
				{
					callback(followed);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(null);
			}
			print("Web request failed: " + www.error);
		}
	}
	
	public void GetAvatar(double userId, TextureCallback callback = null)
	{		
		WWWForm form = new WWWForm();
		form.AddField("key", encryptionKeyId);
		form.AddField("source", "unity");
		form.AddField("token", GenerateToken());
		
		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/user/avatar/?id=" + userId);

		StartCoroutine(OnReceivedAvatar(www, callback));
	}

	/// <summary>
	/// Unity's LoadImageIntoTexture replaces the texture contents and resizes it to the downloaded
	/// image, so the 100 by 100 size is only a starting allocation.
	/// </summary>
	IEnumerator OnReceivedAvatar(WWW www, TextureCallback callback)
	{
		yield return www;
		
		if (www.error == null)
		{
			Texture2D image = new Texture2D(100, 100);
			www.LoadImageIntoTexture(image);
			if (callback != null)
			{
				callback(image);
			}
		}
		else
		{
			if (callback != null)
			{
				callback(null);
			}
			print("Web request failed: " + www.error);
		}
	}

	/// <summary>
	/// The gameId and login checks only print a message; the request is still sent, with user_id
	/// "0" when nobody is logged in.
	/// </summary>
	public void SubmitScore(double score, BoolCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Submit Score: User not logged in");
		}

		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("app_id", appId);
		obj.AddField("app_key", appKey);
		obj.AddField("game_uq", gameId);
		obj.AddField("user_id", user.userId.ToString());
		obj.AddField("score", score.ToString());
		
		Debug.Log("Submitting score: " + score);
		// The checksum covers the plain JSON text followed by the game id, and is computed before
		// encryption. For this to match, both sides must produce the same printed JSON in the same
		// field order.
		string checksum = MD5(obj.print() + gameId);
		
		// Needs the key fetched by Initialise; encryption runs synchronously here, before the
		// request starts.
		byte[] encryptedString = EncryptStringToBytes(obj.print());
		string encryptedStringBase64 = Convert.ToBase64String(encryptedString);
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/scores/save", form);
		StartCoroutine(OnScoreSubmitted(www, callback));
	}

	/// <summary>
	/// Success means no top-level "error" field in the reply. Both a transport failure and an error
	/// reply give false.
	/// </summary>
	IEnumerator OnScoreSubmitted(WWW www, BoolCallback callback = null)
	{
		yield return www;
		Debug.Log(www.text);
		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] == null)
			{
				if (callback != null)
				{
					callback(true);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}


	/// <summary>
	/// Unlike SubmitScore, the payload here is only base64 of its UTF-8 bytes and is not encrypted,
	/// though the checksum is built the same way.
	/// </summary>
	public void GetScores(ScoresCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Get Scores: User not logged in");
		}
					
		UTF8Encoding encoding = new UTF8Encoding();
		
		JSONObject jsonobj = new JSONObject(JSONObject.Type.OBJECT);
		jsonobj.AddField("app_id", appId);
		jsonobj.AddField("app_key", appKey);
		jsonobj.AddField("game_uq", gameId);
		
		string checksum = MD5(jsonobj.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(encoding.GetBytes(jsonobj.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/scores/get_by_game", form);
		StartCoroutine(OnGetScores(www, callback));
	}

	/// <summary>
	/// "message" is expected to be an array of score objects. rank is read as a number, while
	/// score, timestamp and u_uid are read as strings and parsed with double.Parse, which throws if
	/// any of them is missing or not numeric.
	/// </summary>
	IEnumerator OnGetScores(WWW www, ScoresCallback callback = null)
	{
		yield return www;
		Debug.Log(gameId);
		Debug.Log(www.text);
		
		if (www.error == null)
		{
			
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(null);
				}
				
			}
			else
			{
				FOGScore[] scores = new FOGScore[json["message"].list.Count];
				
				for (int i = 0; i < json["message"].list.Count; ++i)
				{
					JSONObject score = json["message"][i];
					scores[i] = new FOGScore();
					scores[i].rank  = score["rank"].n;
					scores[i].score = double.Parse(score["score"].str);
					scores[i].userName = score["u_username"].str;
					scores[i].time = double.Parse(score["timestamp"].str);
					scores[i].userId = double.Parse(score["u_uid"].str);
				}
				
				if (callback != null)
				{
					callback(scores);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(null);
			}
			print("Web request failed: " + www.error);
		}
	}

	public void GetUserScore(DoubleCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
					
		UTF8Encoding encoding = new UTF8Encoding();
		
		JSONObject jsonobj = new JSONObject(JSONObject.Type.OBJECT);
		jsonobj.AddField("app_id", appId);
		jsonobj.AddField("app_key", appKey);
		jsonobj.AddField("game_uq", gameId);
		
		string checksum = MD5(jsonobj.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(encoding.GetBytes(jsonobj.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/scores/user_score", form);
		StartCoroutine(OnGetUserScore(www, callback));
	}

	/// <summary>
	/// The callback receives 0 both on failure and on an error reply, so a caller cannot tell a
	/// zero score from a failed lookup. On success, "message" must be a numeric string.
	/// </summary>
	IEnumerator OnGetUserScore(WWW www, DoubleCallback callback = null)
	{
		yield return www;
		
		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] == null)
			{
				if (callback != null)
				{
					callback(double.Parse(json["message"].str));
				}
			}
			else
			{
				if (callback != null)
				{
					callback(0);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(0);
			}
			
			print("Web request failed: " + www.error);
		}
	}
	

	/// <summary>
	/// The xp value is added as a JSON number rather than a string, so it appears unquoted in the
	/// checksummed text.
	/// </summary>
	public void GiveXP(int xp, BoolCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Give XP: User not logged in");
		}
		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("app_id", appId);
		obj.AddField("app_key", appKey);
		obj.AddField("game_uq", gameId);
		obj.AddField("xp", xp);
		
		string checksum = MD5(obj.print() + gameId);		
		string encryptedStringBase64 = Convert.ToBase64String(EncryptStringToBytes(obj.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/xp/save", form);
		StartCoroutine(OnGiveXP(www, callback));
	}

	/// <summary>
	/// Success means no top-level "error" field in the reply; the local user.xp is not changed
	/// here.
	/// </summary>
	IEnumerator OnGiveXP(WWW www, BoolCallback callback = null)
	{
		yield return www;
		if (www.error == null)
		{
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] == null)
			{
				if (callback != null)
				{
					callback(true);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}

	public void FireEvent(int eventId, BoolCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Fire Event: User not logged in");
		}
		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("app_id", appId);
		obj.AddField("app_key", appKey);
		obj.AddField("game_uq", gameId);
		obj.AddField("event", eventId);
		
		string checksum = MD5(obj.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(EncryptStringToBytes(obj.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/events/save", form);
		StartCoroutine(OnEventFired(www, callback));
	}

	/// <summary>
	/// Unlike the other handlers, this one looks for "error" inside "message" rather than at the
	/// top level of the reply.
	/// </summary>
	IEnumerator OnEventFired(WWW www, BoolCallback callback = null)
	{
		yield return www;
		if (www.error == null)
		{
			JSONObject json = new JSONObject(www.text);
			
			if (json["message"]["error"] != null)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(true);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}
	
	
	/// <summary>
	/// Sends a base64 payload that is not encrypted, like GetScores. The reply is decoded by
	/// OnLoadStorage.
	/// </summary>
	public void LoadStorage(JSONCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Load Storage: User not logged in");
		}
		
		UTF8Encoding encoding = new UTF8Encoding();
			
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("app_id", appId);
		json.AddField("app_key", appKey);
		json.AddField("game_uq", gameId);
		
		string checksum = MD5(json.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(encoding.GetBytes(json.print()));
			
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/storage/load", form);
		StartCoroutine(OnLoadStorage(www, callback));
	}

	/// <summary>
	/// Failures yield an empty JSONObject rather than null, so callers always receive an object.
	/// The stored data is base64 text at message.message, which decodes to UTF-8 JSON, the reverse
	/// of the encoding in SaveStorage.
	/// </summary>
	IEnumerator OnLoadStorage(WWW www, JSONCallback callback = null)
	{
		yield return www;
		Debug.Log(www.text);
		UTF8Encoding encoding = new UTF8Encoding();

		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(new JSONObject());
				}
			}
			else
			{
				string decoded = json["message"]["message"].str;
				decoded = encoding.GetString(Convert.FromBase64String(decoded));
				
				JSONObject storage = new JSONObject(decoded);
				
				if (callback != null)
				{
					callback(storage);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(new JSONObject());
			}
			print("Web request failed: " + www.error);
		}
	}

	/// <summary>
	/// The game's data is printed, encoded as UTF-8, base64-encoded into the "storage" field, and
	/// then the whole envelope is encrypted. OnLoadStorage reverses only the inner base64 step on
	/// the reply.
	/// </summary>
	public void SaveStorage(JSONObject data, BoolCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Save Storage: User not logged in");
		}
		
		UTF8Encoding encoding = new UTF8Encoding();
		
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("app_id", appId);
		json.AddField("app_key", appKey);
		json.AddField("game_uq", gameId);
		json.AddField("storage", Convert.ToBase64String(encoding.GetBytes(data.print())));
		
		string checksum = MD5(json.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(EncryptStringToBytes(json.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/storage/save", form);
		StartCoroutine(OnSaveStorage(www, callback));
	}

	IEnumerator OnSaveStorage(WWW www, BoolCallback callback = null)
	{
		yield return www;
		
		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(true);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}

	public void UseCoins(int amount, BoolCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Use Coins: User not logged in");
		}
		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("app_id", appId);
		obj.AddField("app_key", appKey);
		obj.AddField("game_uq", gameId);
		obj.AddField("amount", amount);
		// The payload's "source" holds the game id. This is separate from the form's "source"
		// field, which is always "unity".
		obj.AddField("source", gameId);
		
		string checksum = MD5(obj.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(EncryptStringToBytes(obj.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/coins/spend", form);
		StartCoroutine(OnCoinsUsed(www, callback));
	}

	/// <summary>
	/// The local user.coins is not reduced on success; only GiveCoins changes the cached coin
	/// count.
	/// </summary>
	IEnumerator OnCoinsUsed(WWW www, BoolCallback callback = null)
	{
		yield return www;
		Debug.Log(www.text);
		if (www.error == null)
		{
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(true);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}

	public void GiveCoins(int amount, BoolCallback callback = null)
	{
		if (gameId == string.Empty)
		{
			print("Game id not set");
		}
		
		if (user.userId == 0)
		{
			print("Give Coins: User not logged in");
		}
		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("app_id", appId);
		obj.AddField("app_key", appKey);
		obj.AddField("game_uq", gameId);
		obj.AddField("source", gameId);
		obj.AddField("amount", amount);
		
		string checksum = MD5(obj.print() + gameId);
		string encryptedStringBase64 = Convert.ToBase64String(EncryptStringToBytes(obj.print()));
				
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("token", GenerateToken());
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/coins/give", form);
		// The amount is passed to the coroutine so the local coin count can be updated once the
		// server confirms.
		StartCoroutine(OnGiveCoins(www, amount, callback));
	}

	IEnumerator OnGiveCoins(WWW www, int amount, BoolCallback callback = null)
	{
		yield return www;
		Debug.Log(www.text);
		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] == null)
			{
				// Keeps the cached balance in step only after a reply with no "error". A failure
				// leaves user.coins unchanged.
				user.coins = user.coins + amount;
				if (callback != null)
				{
					callback(true);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}

	/// <summary>
	/// The only request without a token field, since no user id exists before login. The
	/// credentials travel only inside the encrypted payload.
	/// </summary>
	public void Login(string username, string password, BoolCallback callback = null)
	{
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("username", username);
		obj.AddField("password", password);
		obj.AddField("app_id", appId);
		obj.AddField("app_key", appKey);
		obj.AddField("game_uq", gameId);
		
		byte[] encryptedString = EncryptStringToBytes(obj.print());
		string checksum = MD5(obj.print() + gameId);

		string encryptedStringBase64 = Convert.ToBase64String(encryptedString);
		
		WWWForm form = new WWWForm();
		form.AddField("source", "unity");
		form.AddField("data", encryptedStringBase64);
		form.AddField("key", encryptionKeyId);
		form.AddField("checksum", checksum);

		WWW www = new WWW("http://" + mode + ".freeonlinegames.com/api/3/auth/login", form);
		StartCoroutine(OnReceivedLogin(www, callback));
	}

	IEnumerator OnReceivedLogin(WWW www, BoolCallback callback = null)
	{
		yield return www;
		if (www.error == null)
		{	
			JSONObject json = new JSONObject(www.text);
			
			if (json["error"] != null)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				// These checks only log a message; the parsing below still runs whichever field is
				// missing.
				if (json["message"]["u_admin"] == null)
				{
					print("Missing field u_admin");
				}
				else if (json["message"]["u_uid"] == null)
				{
					print("Missing field u_uid");
				}
				
				// Sets the shared user's id and admin flag, then persists the id so LoadUser can
				// restore it on the next start. u_admin counts as true only when its printed form
				// is exactly "1".
				user.userId = double.Parse(json["message"]["u_uid"].str);
				user.isAdmin = (json["message"]["u_admin"].ToString() == "1") ? true : false;
				
				StoreUser(user.userId);
				
				if (callback != null)
				{
					callback(true);
				}
			}
		}
		else
		{
			if (callback != null)
			{
				callback(false);
			}
			print("Web request failed: " + www.error);
		}
	}
	
	/// <summary>
	/// Replaces the whole user object and deletes the stored id. A later LoadUser can still pick up
	/// an id from the source URL.
	/// </summary>
	public void Logout()
	{
		user = new FOGUser();
		RemoveUser();
	}

	
	/**
	*	Retrieve the user id from Unity's
	*	Application.srcValue e.g. topScreen.php?userId=16&token=RAND
	*	
	*	Works with A) /w protocol, B) w/o protocol
	*/
	private int GetUserIdFromSourceValue()
	{
		Uri url;
		// A relative source value is prefixed with a fixed base URL so Uri can parse it. For
		// example, "topScreen.php?userId=16&token=RAND" gives the query "?userId=16&token=RAND".
		if (UnityEngine.Application.srcValue.StartsWith("http"))
		{
			 url = new Uri(UnityEngine.Application.srcValue);
		}else{
			url = new Uri("http://www.freeonlinegames.com/" + UnityEngine.Application.srcValue);
		}
		
		//query = ?userId=16&token=RAND
		foreach (string split_up in url.Query.Split('&'))
		{
			//Iterate through the variables
			string[] split_keyvalue = split_up.Replace("?", "").Split('=');
			// Splitting that query on '&' and '=' and dropping '?' yields ("userId","16") and
			// ("token","RAND"), so this returns 16. An empty query, or one without userId, reaches
			// the return 0 below. A non-numeric value makes Int32.Parse throw.
			if (split_keyvalue[0] == "userId")
			{
				return System.Int32.Parse(split_keyvalue[1]);
			}
		}
		
		return 0;
		
	}
	
	private void StoreUser(double userId)
	{
		// Stored as the double's text, for example "16", because LoadUser reads it back with
		// double.Parse.
		PlayerPrefs.SetString("userId", userId + "");
	}
	
	private void LoadUser()
	{
		int userIdUsingSrcValue = GetUserIdFromSourceValue();
		// An id from the source URL takes priority over the stored PlayerPrefs value and is not
		// written back to storage.
		if(userIdUsingSrcValue > 0){
			
			user.userId = userIdUsingSrcValue;
			return;
			
		}
		
		if (PlayerPrefs.HasKey("userId"))
		{
			user.userId = double.Parse(PlayerPrefs.GetString("userId"));
		}
		
	}

	private void RemoveUser()
	{
		PlayerPrefs.DeleteKey("userId");
	}

	/// <summary>
	/// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits. A byte 0x0A becomes
	/// "0a", so the 16 hash bytes always give 32 characters and the final PadLeft adds nothing.
	/// </summary>
	private string MD5(string data)
	{	
		//Encrypt
		byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(data);
		
		MD5CryptoServiceProvider cryptoProvider = new MD5CryptoServiceProvider();
		byte[] hashedBytes = cryptoProvider.ComputeHash(plainTextBytes);
		
		//Convert to string
		string hashedString = string.Empty;
		for (int i = 0; i < hashedBytes.Length; i++) {
			hashedString += Convert.ToString(hashedBytes[i], 16).PadLeft(2, '0');
		}
		return hashedString.PadLeft(32, '0');
	}

	private int GetTimestamp()
	{
		// The reference moment is 08:00 UTC on 1 January 1970, so at 09:00 UTC that day this would
		// return 3600. The seconds are truncated to int.
		DateTime jan1st1970 = new System.DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
		int secondsSinceEpoch = (int)(DateTime.UtcNow - jan1st1970).TotalSeconds;
		return secondsSinceEpoch;
	}

	private byte[] EncryptStringToBytes(string plainText)
	{
		// Only prints a warning; execution continues and builds the key from whatever
		// encryptionKey currently holds.
		if (encryptionKeyId == string.Empty || encryptionKey == string.Empty)
		{
			print("Missing Encryption Key");
		}

		byte[] encrypted;
		byte[] Key = System.Text.Encoding.UTF8.GetBytes(encryptionKey);
		byte[] IV = System.Text.Encoding.UTF8.GetBytes(encryptionIV);

		// Create an RijndaelManaged object
		// with the specified key and PKCS7 padding and CBC.
		using (RijndaelManaged rijAlg = new RijndaelManaged())
		{
			rijAlg.Padding = PaddingMode.PKCS7;
			rijAlg.Mode = CipherMode.CBC;
			// A 256-bit block needs a 32-byte IV. The key must be 16, 24 or 32 bytes of UTF-8
			// text, or the Key assignment below throws.
			rijAlg.BlockSize = 256;
			rijAlg.Key = Key;
			rijAlg.IV = IV;
			
			// Create an encryptor to perform the stream transform.
			ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
		
			// Create the streams used for encryption.
			using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
			{
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
				{
					using (System.IO.StreamWriter swEncrypt = new System.IO.StreamWriter(csEncrypt))
					{
						//Write all data to the stream.
						swEncrypt.Write(plainText);
					}
					// Read only after the StreamWriter is disposed. Disposing it closes the
					// CryptoStream, which writes the final padded block, so reading earlier would
					// miss that block.
					encrypted = msEncrypt.ToArray();
				}
			}
		}
		return encrypted;
	}
	
	/// <summary>
	/// Mirrors EncryptStringToBytes with the same key, IV, block size, mode and padding, and reads
	/// the whole plaintext back as text.
	/// </summary>
	private string DecryptStringFromBytes(byte[] cipherText)
	{
		if (encryptionKeyId == string.Empty || encryptionKey == string.Empty)
		{
			print("Missing Encryption Key");
		}
		// Declare the string used to hold
		// the decrypted text.
		
		byte[] Key = UTF8Encoding.UTF8.GetBytes(encryptionKey);
		byte[] IV = UTF8Encoding.UTF8.GetBytes(encryptionIV);
		
		string plaintext = null;

		// Create an RijndaelManaged object
		// with the specified key and PKCS7 padding and CBC.
		using (RijndaelManaged rijAlg = new RijndaelManaged())
		{
			
			rijAlg.Padding = PaddingMode.PKCS7;
			rijAlg.Mode = CipherMode.CBC;
			rijAlg.BlockSize = 256;
			rijAlg.Key = Key;
			rijAlg.IV = IV;
			
			
			// Create a decryptor to perform the stream transform.
			ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

			// Create the streams used for decryption.
			using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream(cipherText))
			{
				using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
				{
					using (System.IO.StreamReader srDecrypt = new System.IO.StreamReader(csDecrypt))
					{
						// Read the decrypted bytes from the decrypting stream
						// and place them in a string.
						plaintext = srDecrypt.ReadToEnd();
					}
				}
			}
		}

		return plaintext;
	}
	
	/// <summary>
	/// With no user, this returns an empty token, which the server receives as an empty field.
	/// Otherwise it encrypts a JSON object of the user id and the current timestamp, so the key
	/// must already be loaded.
	/// </summary>
	private string GenerateToken()
	{
		if (user.userId == 0)
		{
			return string.Empty;
		}
		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("u_uid", user.userId.ToString());
		obj.AddField("time", GetTimestamp().ToString());
		
		return Convert.ToBase64String(EncryptStringToBytes(obj.print()));
	}

	/// <summary>
	/// Writes to the Unity log only while debugMode is set, which is true by default.
	/// </summary>
	private void debug(string message)
	{
		if (debugMode)
		{
			Debug.Log(message);
		}
	}
}
