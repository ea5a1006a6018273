/*
 * Drives the startup loading scene through a chain of callbacks: database init, Game Center
 * sign-in, save loading, static data loading and finally the next scene, updating a localized note
 * at each stage. When sign-in does not succeed, the error popup gets Autorization and LoadSaves as
 * its two callbacks, so it can restart the chain or go on without sign-in.
 */
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class FirstLevelLoad : MonoBehaviour {
	public static bool Crash = false;
	public static bool ShowCrashPopup;
	public Text LoadingNote;
	
	[SerializeField] private AutorizationErrorWindow connectingErrorPopup;

	void Awake() {
		// Sets normal time speed before loading starts.
		Time.timeScale = 1;
		connectingErrorPopup.Init();
		LoadingNote.text = Localizator.s("LoadSceneNote0");
		SavePrefs.Init();
		Autorization();
	}

	public void Autorization()
	{
		DataBaseManager.InitDataBase(() => {
			GameCenterManager.Authenticate(() => {
				if(GameCenterManager.Autorized){
					LoadSaves();
				}
				else{
					connectingErrorPopup.Show(Autorization, LoadSaves);
				}
			} );
		});
	}

	public void LoadSaves() {
		DataBasePing.GameCenterAutorized();
		LoadingNote.text = Localizator.s("LoadSceneNote1");
		StartCoroutine(SavePrefs.Load(() =>
		{
			StartCoroutine(Init());
		}));
	}

	System.Collections.IEnumerator Init() {
		LoadingNote.text = Localizator.s("LoadSceneNote2");
		yield return StaticData.Init();
		
		StaticController.LoadLevel.LoadScene();
	}

	/// <summary>
	/// Debug helper: logs a freshly generated key and IV, then logs the bytes of num after
	/// serializing, after SavePrefs encryption and after decryption, and finally the value read
	/// back.
	/// </summary>
	void Test(long num) {
		var rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.GenerateKey();
		rijndaelManaged.GenerateIV();
		Debug.Log(SavePrefs.ConvertToHex(rijndaelManaged.Key));
		Debug.Log(SavePrefs.ConvertToHex(rijndaelManaged.IV));
		byte[] data = SavePrefs.SerializeToBytes(num);
		var sb1 = new StringBuilder();
		foreach (byte b in data) {
			sb1.Append(b.ToString("x2"));
			sb1.Append(' ');
		}
		Debug.Log(sb1);
		sb1 = new StringBuilder();
		byte[] result1 = SavePrefs.EncryptByRijndael(data);
		foreach (byte b in result1) {
			sb1.Append(b.ToString("x2"));
			sb1.Append(' ');
		}
		Debug.Log(sb1);
		sb1 = new StringBuilder();
		byte[] result2 = SavePrefs.DecryptByRijndael(result1);
		foreach (byte b in result2) {
			sb1.Append(b.ToString("x2"));
			sb1.Append(' ');
		}
		Debug.Log(sb1);
		Debug.Log("result:" + SavePrefs.DeserializeFromBytes<long>(result2));
	}
}
