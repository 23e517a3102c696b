/*
 * Sends every game API call through the static Request method, which builds the URL, attaches
 * parameters and a Basic authorization header, and wires success, failure and timeout callbacks
 * onto a WWWClient. Parameters for sensitive paths are sent as one RSA-encrypted JSON field. A
 * single processing dialog is shared by overlapping requests: IsShowLoadingDialog counts them in
 * and DismissDialogObservable counts them out, closing the dialog at zero. Most paths are sent
 * only after a version check, and failures show a dialog whose retry refreshes the access token
 * and calls Request again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MiniJSON;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;
using UniRx;
using UnityEngine;
using WWWKit;
using Utilities.Jallerio;

public class ApiManager
{
    /// <summary>
    /// Processing dialog shared by all counted requests; only the request that raises the count
    /// from 0 to 1 creates it.
    /// </summary>
    private static DefaultDialog _loadingDialog;

    private static int _loadingConnectionCount = 0;

    /// <summary>
    /// Each subscription releases one hold on the dialog. With a count of 2, the first subscriber
    /// lowers it to 1 and completes at once; the second lowers it to 0 and completes only when the
    /// dialog's dismissal finishes.
    /// </summary>
    private class DismissDialogObservable : IObservable<Unit>
    {
        public static DismissDialogObservable Default { get; } = new DismissDialogObservable();

        public IDisposable Subscribe(IObserver<Unit> observer)
        {
			if (_loadingConnectionCount > 0)
            {
                _loadingConnectionCount--;
                if (_loadingConnectionCount <= 0)
                {
                    _loadingConnectionCount = 0;
                    return _loadingDialog.DismissAsync().Subscribe(observer);
                }
            }
            // Count still positive or already zero: complete at once so callers chained with
            // Finally continue.
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
            return Disposable.Empty;
        }
    }

    /// <summary>
    /// Two-minute timeout used by requests and texture loads.
    /// </summary>
    public static TimeSpan DefaultTimeOut = new TimeSpan(0, 2, 0);

    /// <summary>
    /// Fallback PEM public key, used only when Common.ServerPublicKey is null.
    /// </summary>
    private const string PUBLIC_KEY = "-----BEGIN PUBLIC KEY-----\nMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAzmEE7ij0GDa4vmnMUgcx\nQ9WGYwZK5O8YdBeYhrSz2mqxzlrg6cjwXsPA3WnTM4V/cr4YSBDIyEXGOo5VL4PX\n4RYE7RNkq0IhprpZkH7kmPpF3dB5btSbHK8HitMvUqCd8XAVvDO/4Vra9AMB+l3L\nOpFH2BErgkNw+alYaUptFaVHoK1pek7ZqArgFZXZCmKDhnHDs6+5jkrvhYKcqAMc\ngRmUP8fXxf3ccoDq3qjP/I781xg5KOrp4JpSKUyNSRa2ktClHolmYq7RrOnZIwIz\n42DVuS2+NokEyWrm5lpmCmBjSbCphBiUFHa2cRWSXDEHNxhQjhChvO0X1lWJO2i1\n3QIDAQAB\n-----END PUBLIC KEY-----";

    /// <summary>
    /// Increments the counter for every path not listed, yet returns true only when that brings it
    /// to 1; the three listed paths neither count nor show the dialog.
    /// </summary>
    private static bool IsShowLoadingDialog(string path)
    {
        switch (path)
        {
		case "/games/play":
		case "/banners/all":
		case "/files/product.json":
			break;
        default:
            {
                _loadingConnectionCount++;
                if (_loadingConnectionCount == 1)
                {
                    return true;
                }
            }
            break;
        }
        return false;
    }

    private static bool IsUseEncrypt(string path)
    {
        switch (path)
        {
            case "/gachas/lottery":
            case "/users/register":
            case "/users/login":
            case "/achievements/progress":
            case "/items/buy":
			case "/items/stamina":
			case "/items/dia":
			case "/items/coin":
			case "/items/itembox":
			case "/items/stagebox":
			case "/items/_decrement_dia":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Encrypts the UTF-8 bytes in a single RSA PKCS#1 v1.5 block and returns Base64, so the
    /// serialized JSON must fit in one block or ProcessBlock throws. A server-supplied key takes
    /// precedence over the built-in one.
    /// </summary>
    private static string Encrypt(string data)
    {
        var file = Encoding.UTF8.GetBytes(data);
        var sr = new StringReader(Common.ServerPublicKey ?? PUBLIC_KEY);
        var pemReader = new PemReader(sr);
        var keyParam = (AsymmetricKeyParameter)pemReader.ReadObject();
        var engine = new Pkcs1Encoding(new RsaEngine());
        engine.Init(true, keyParam);

        var encodedBytes = engine.ProcessBlock(file, 0, file.Length);
        return Convert.ToBase64String(encodedBytes);
    }

    private static void DismissDialog()
    {
        DismissDialogAsync().Subscribe();
    }

    private static IObservable<Unit> DismissDialogAsync()
    {
        return DismissDialogObservable.Default;
    }

    /// <summary>
    /// Puts GameMaster's current access token into the parameters before a retry; Remove first
    /// avoids the duplicate-key exception Add would throw. Requests without parameters are left as
    /// they are.
    /// </summary>
    private static void RefreshAccessToken(Dictionary<string, string> param)
    {
        if (param == null)
        {
            return;
        }
        param.Remove("access_token");
        param.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
    }

    /// <summary>
    /// Only NotReachable counts as offline; carrier data, Wi-Fi and cable all return true and
    /// differ only in the logged message.
    /// </summary>
    public static bool CanConnectNetworlk()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    Debug.Log("ネットワークには到達不可");
                    return false;
                }

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    Debug.Log("キャリアデータネットワーク経由で到達可能");
                }
                break;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    Debug.Log("Wifiまたはケーブル経由で到達可能");
                }
                break;
        }
        return true;
    }

	/// <summary>
	/// One button abandons the session, clearing header, world data and login state and loading the
	/// initGame scene; the other runs retry. Any animating dialog is destroyed first.
	/// </summary>
	public static void ShowConnectErrorDialog(Utilities.Jallerio.VoidDelegate retry)
    {
		DialogManager.DestroyDialogAnime();

        DefaultDialog defaultDialog = DefaultDialog.Instantiate(
			DialogStyle.Buttons,
			Localization.Get("exception_screen_1"),
			Localization.Get ("exception_screen_2"));
		defaultDialog.AddButton(DDButtonColor.White,DDBIcon.Non,Localization.Get("menu_top_screen_9"), () => {
			GameMaster.SetHeader (false);
			WorldManager.SetWorldData (null);
			GameMaster.IsLogin = false;
			Application.LoadLevel ("initGame");
		});
		defaultDialog.AddButton(DDButtonColor.White,DDBIcon.Non,Localization.Get("edit_screen_test_play_suspend_screen_2"), () => retry());
        defaultDialog.Show();
    }

    /// <summary>
    /// Offline mode drops the request with no callback. response receives the finished WWW; error
    /// receives its error text just before an error dialog appears.
    /// </summary>
    public static void Request(MonoBehaviour parent, string path, Dictionary<string, string> param = null, ResponseDelegate response = null, StringDelegate error = null)
    {
		if (SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode)
		{
			return;
		}

        var url = Common.GetHttpProtocol() + Common.GetHostaddress() + path;
		
		// The service check and product list bypass the normal host; the check URL carries a
		// timestamp in yyMMddhhmmss form.
		if (path == "/services/check") 
		{
			url = Common.GetServiceCheckURL (DateTime.Now.ToString("yyMMddhhmmss"));
		}
		if (path == "/files/product.json") 
		{
			url = Common.GetHttpProtocol() + Config.HostaddressDevelopmentJA + path;
		}

        var client = new WWWClient(parent, url);

        var log = "URL : " + url;

        if (param != null)
		{
			// Encrypted paths send only a datas field holding the Base64 ciphertext of all
			// parameters as JSON, so no original key reaches the form.
			if (IsUseEncrypt(path)) 
			{
				var dict = new Dictionary<string, string>();
				dict.Add("datas", Encrypt(Json.Serialize(param)));

				foreach (var item in dict) 
				{
					client.AddData(item.Key, item.Value);
					log += "\n" + item.Key + "=" + item.Value;
				}
			} 
			else 
			{
				foreach (var item in param) {
					client.AddData (item.Key, item.Value);
					// The token is masked only in the log; the real value is sent.
					log += "\n" + item.Key + "=" + (item.Key == "access_token" ? "***" : item.Value);
				}
			}
		}

		client.AddHeader ("Authorization", "Basic " + Common.GetAuthKey ());

		Debug.Log ("Request ---------------------------------------\n" + log + "\n--------------------------------------- Request");

        // Offline: nothing is sent. The three silent paths are dropped, /boxes/all offers retry
        // only while the present notice panel exists, and every other path offers retry.
        if (!CanConnectNetworlk())
        {
            switch (path)
            {
                case "/games/play":
                case "/banners/all":
				case "/files/product.json":
                    break;
                case "/boxes/all":
                    {
                        if (GameObject.Find("PresentNoticePanel") != null)
                        {
                            ShowConnectErrorDialog(() =>
                            {
                                RefreshAccessToken(param);

                                Request(parent, path, param, response, error);
                            });
                        }
                    }
                    break;
                default:
                    {
                        ShowConnectErrorDialog(() =>
                        {
                            RefreshAccessToken(param);
                            Request(parent, path, param, response, error);
                        });
                    }
                    break;
            }
        }
        else
        {
            // Later overlapping requests only add to the count and reuse the dialog already shown.
            if (IsShowLoadingDialog(path))
            {
                _loadingDialog = DefaultDialog.Instantiate(DialogStyle.Processing, string.Empty, string.Empty);
                _loadingDialog.Show();
            }

            client.Timeout = (float) DefaultTimeOut.TotalSeconds;
            client.OnDone = (w) =>
            {
                Debug.Log(path + " \n " + w.text.CheckLog());

                // response runs in Finally, after this request's hold is released and, for the
                // last hold, after the dismissal completes.
                DismissDialogAsync()
					.Finally(() =>
                    {
                        if (response != null)
                        {
                            response(w);
                        }
                    })
                    .Subscribe();
            };

            client.OnFail = (w) =>
            {
                Debug.LogError(w.text);
                Debug.Log(url + " : " + w.error);
                DismissDialogAsync()
					.Finally(() =>
                {
                    if (error != null)
                    {
                        error(w.error);
                    }
                    // /users/change gets a dialog whose retry resends the same parameters without
                    // refreshing the token; every other path gets the shared error dialog, which
                    // does refresh it.
                    switch (path)
                    {
						case "/users/change":
                            {
								DefaultDialog defaultDialog = DefaultDialog.Instantiate(
									DialogStyle.Buttons,
									Localization.Get ("exception_screen_1"),
									Localization.Get ("exception_screen_2"));
								defaultDialog.AddButton(DDButtonColor.White,DDBIcon.Non,Localization.Get ("generic_button_2"), null);
								
								defaultDialog.AddButton(DDButtonColor.White,DDBIcon.Non,Localization.Get("edit_screen_test_play_suspend_screen_2"), () => {
									Request (parent,path,param,response,error);
								});    
								defaultDialog.Show();
                                break;
							}
						default:
							{
								ShowConnectErrorDialog(() =>
								{
									RefreshAccessToken(param);
									Request(parent, path, param, response, error);
								});
								break;
							}
                    }
                })
                .Subscribe();
            };

            // Disposal is handled as a timeout: release the hold and offer retry.
            client.OnDisposed = () =>
            {
                Debug.Log("Timed out");
                DismissDialog();
                ShowConnectErrorDialog(() =>
                {
                    RefreshAccessToken(param);
					Request(parent, path, param, response, error);
                });
            };

            // Listed paths send at once. /boxes/all waits for the version check only while the
            // present notice panel exists, and all other paths send only if CheckUpdateVersion
            // reports the game may start; otherwise the request is never sent.
            switch (path)
			{
			case "/services/check":
			case "/games/play":
			case "/banners/all":
			case "/files/product.json":
			case "/asset_bundles/check":
			case "/games/search":
				{
					client.Request();
					break;
				}
			case "/boxes/all":
				{
					if (GameObject.Find("PresentNoticePanel") != null)
					{
						CheckUpdateVersion.CheckVersion(parent, Common.GetPlatform(), SingletonMonoBehaviour<GameMaster>.Instance.BundleVersion, (isStartGame) =>
						{
							if (isStartGame)
							{
								client.Request();
							}
						});
					}
					else
					{
						client.Request();
					}
					break;
				}
            default:
                {
					CheckUpdateVersion.CheckVersion(parent, Common.GetPlatform(), SingletonMonoBehaviour<GameMaster>.Instance.BundleVersion, (isStartGame) =>
					{
						if (isStartGame)
						{
							client.Request();
						}
					});
                }
                break;
            }
		}
    }
}
