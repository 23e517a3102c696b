/*
 * Exposes live game values and debug actions through one shared instance, Current, with its
 * options and commands grouped and labelled by Category and DisplayName attributes. The properties
 * store nothing themselves. Gem's setter starts a server request. The edit values read static
 * EditItem fields or a StageEditLogic found in the scene. The player values act on the object
 * named "Player", looked up on every access. When such a target is absent, reads return 0 and
 * writes are dropped or logged. The commands change the player's state, add parts, or delete the
 * save after a confirm dialog. The nested attributes carry range, increment, sort and label
 * metadata.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;


public class SROptions
{

    /// <summary>
    /// Created once when the type initialises; Current always returns this same instance.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    #region Datatypes

    public delegate void SROptionsPropertyChanged(SROptions sender, string propertyName);

    #endregion

    #region Properties and events

    public static SROptions Current
    {
        get { return _current; }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// 通貨
    /// </summary>
    [Category("資産")]
    [DisplayName("コイン")]
    public int Gem
    {
        get
        {
            return GameMaster.Gem;

        }
        // Setting Gem does not assign anything here: it starts a request through GetDia, and
        // exceptions thrown during that call are logged, not rethrown.
        set
        {
            try
            {
                GetDia(value);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

        }
    }

    public void GetDia(int value) //コインをダイヤの2倍の数まで加算
    {
         // The same count is sent as both dia_count and free_dia_count, together with the current
         // access token.
         var data = new Dictionary<string, string>()
        {
            { "access_token",SingletonMonoBehaviour<GameMaster>.Instance.access_token},
            { "dia_count", value.ToString()},
            { "free_dia_count",value.ToString()},
        };

        ApiManager.Request(SingletonMonoBehaviour<GameManager>.Instance, "/items/dia", data, response =>
        {
            var decodeData = (IDictionary)Json.Deserialize(response.text);
            // The response carries a new access_token that replaces the stored one, so later
            // requests use it.
            SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)decodeData["access_token"];
            // Example: value 50 adds 100 to Coin, then the save is written and the header
            // refreshed to show the new total.
            GameMaster.Coin += value*2;
            GameMaster.SetSaveData();
            GameMaster.Header.ResetStatus();
        }, null);
    }

    /// <summary>
    /// ドラッグ時にパーツのスケール
    /// </summary>
    [Category("エディット")]
    [DisplayName("ドラッグ時のスケール")]
    public float DragScale
    {
        get
        {
            // Searched anew on every read; with no StageEditLogic in the scene the option reads 0.
            var stageEditor = GameObject.FindObjectOfType<StageEditLogic>();
            if (stageEditor != null)
            {
                return stageEditor.DraggingScale;
            }
            return 0f;
        }
        set
        {
            try
            {
                // With no StageEditLogic the assignment throws a NullReferenceException, which is
                // caught and logged, so the value is dropped.
                var stageEditor = GameObject.FindObjectOfType<StageEditLogic>();
                stageEditor.DraggingScale = value;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

        }
    }

    /// <summary>
    /// ドラッグの感度
    /// </summary>
    [Category("エディット")]
    [DisplayName("ドラッグ感度")]
    public float DragSensitive {
        get
        {
            // Reads a static field on EditItem, so the value is shared by all EditItem instances.
            return EditItem.SENSITIVE;
        }
        set
        {
            try
            {
                EditItem.SENSITIVE = value;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

        }
    }

    /// <summary>
    /// ドラッグ開始の時間
    /// </summary>
    [Category("エディット")]
    [DisplayName("ドラッグ開始時間")]
    public float DragCharge
    {
        get
        {
            return EditItem.CHARGETIME;
        }
        set
        {
            try
            {
                EditItem.CHARGETIME = value;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

        }
    }

    /// <summary>
    /// ジャンプ力
    /// </summary>
    [Category("Paramater")]
    [DisplayName("ジャンプ力")]
    public float JumpPower
    {
        get
        {
            // GetPlayerControll searches by name on every access; 0 is returned when the player or
            // its PlayerControl is missing.
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                return playerControl.DefaultJumpForce;
            return 0f;
        }
        set
        {
            // Writes are ignored when no player is found.
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                playerControl.DefaultJumpForce = value;
        }
    }

    /// <summary>
    /// 最大速度
    /// </summary>
    [Category("Paramater")]
    [DisplayName("最大速度")]
    public float MaxSpeed
    {
        get
        {
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                return playerControl.DefaultMaxSpeed;
            return 0f;
        }
        set
        {
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                playerControl.DefaultMaxSpeed = value;
        }
    }

    /// <summary>
    /// 左右最大速度
    /// </summary>
    [Category("Paramater")]
    [DisplayName("最大移動速度")]
    public float MaxMoveSpeed
    {
        get
        {
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                return playerControl.DefaultMaxMoveSpeed;
            return 0f;
        }
        set
        {
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                playerControl.DefaultMaxMoveSpeed = value;
        }
    }

    /// <summary>
    /// ダッシュ操作切り替え特有のインターバル
    /// </summary>
    /// <returns>The top speed interval.</returns>
    [Category("Paramater")]
    [DisplayName("ダッシュインターバル")]
    public float DefaultTopSpeedInterval
    {
        get
        {
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                return playerControl.DefaultTopSpeedInterval;
            return 0f;
        }
        set
        {
            var playerControl = GetPlayerControll();
            if (playerControl != null)
                playerControl.DefaultTopSpeedInterval = value;
        }
    }

    #endregion


    #region Commands

    /// <summary>
    /// ステートノーマル
    /// </summary>
    [Category("State")]
    [DisplayName("ノーマル")]
    public void ChangeNormal()
    {
        // With no player, GetPlayerControll returns null and this call throws; the exception is
        // caught and discarded, so the command does nothing.
        try
        {
            GetPlayerControll().ChangeState(PlayerControl.PlayerState.NORMAL);
        }
        catch (Exception ex)
        {

        }
    }
    
    /// <summary>
    /// ステートダッシュ
    /// </summary>
    [Category("State")]
    [DisplayName("ダッシュ")]
    public void ChangeDash()
    {
        try
        {
            GetPlayerControll().ChangeState(PlayerControl.PlayerState.DASH);
        }
        catch (Exception ex)
        {

        }
    }


    /// <summary>
    /// ステートジャンプ
    /// </summary>
    [Category("State")]
    [DisplayName("ジャンプ")]
    public void ChangeJump()
    {
        try
        {
            GetPlayerControll().ChangeState(PlayerControl.PlayerState.JUMP);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// ステートアタック
    /// </summary>
    [Category("State")]
    [DisplayName("アタック")]
    public void ChangeAttack()
    {
        try
        {
            GetPlayerControll().ChangeState(PlayerControl.PlayerState.ATTACK);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// プレイヤーのコントローラーを取得
    /// </summary>
    /// <returns></returns>
    private PlayerControl GetPlayerControll() {
        // GameObject.Find matches the exact name among active objects only, so an inactive player
        // is not found.
        GameObject obj = GameObject.Find("Player");
        if(obj != null){
            return obj.GetComponent<PlayerControl>();
        }
        return null;
    }
    #endregion



    #region Commands

    /// <summary>
    /// パーツを全て解放する
    /// </summary>
    [Category("Command")]
    [DisplayName("パーツ全解放")]
    public void ReleaseAllParts()
    {
        try
        {
            // Parts are added only when a scene object named PartsManager exists; otherwise the
            // command does nothing and logs nothing.
            var parts_manager = GameObject.Find("PartsManager");
            if (parts_manager != null)
            {
                // Each ItemList entry is parsed into an ItemMaster. Entries with PartsKey 0 are
                // skipped, and every other entry gets AddMyParts with its key as a string and 100.
                foreach (KeyValuePair<string, object> keyValue in SingletonMonoBehaviour<GameMaster>.Instance.ItemList)
                {
                    ItemMaster item = (ItemMaster)ItemMaster.Parse(keyValue.Value as Dictionary<string,object>);
                    if (item.PartsKey != 0)
                    {
                        string partKey = item.PartsKey.ToString();
                        PartsManager.AddMyParts(partKey, 100);
                    }

                }
                Debug.Log("Add All Items");
            }

        }
        catch (Exception ex)
        {
            // An exception stops the loop, but parts added before it stay added.
            Debug.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// セーブデータを削除する
    /// </summary>
    [Category("Command")]
    [DisplayName("セーブデータ削除")]
    public void DeleteSavedata()
    {
		try
		{
			// Deletion runs only from the "はい" button; the "いいえ" callback does nothing else.
			DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, "セーブデータ削除", "本当に削除しますか？");
			dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "はい", () =>
            {
                GameMaster.DeleteSaveData();
                // After deleting, build index 0 is loaded, restarting from the first scene.
                UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			}, true);
			dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "いいえ", () =>
			{

			}, true);
			dialog.Show();
		}
		catch (Exception ex)
		{
            Debug.LogError(ex.ToString());
		}
    }
    #endregion







    #region Helpers

    /// <summary>
    /// Raises PropertyChanged with this instance as sender; does nothing when no handler is
    /// subscribed.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }

    #endregion

    #region Nested type: Attributes

    /// <summary>
    /// Declares a range of valid numbers for a numeric option.
    /// </summary>

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are stored as given; the constructor does not check that Min is at most Max.
        /// </summary>
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Declares an increment amount for a numeric option.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        /// <summary>
        /// Step size for the option's value, stored as given.
        /// </summary>
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Declares a sort priority for an option.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        /// <summary>
        /// Priority value used to order the option.
        /// </summary>
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Declares a title text for a category property, allowing to circumvent style restrictions
    /// (mono-cased, no spaces).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method )]
    public sealed class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Inside SROptions, [DisplayName] binds to this nested type rather than the
        /// System.ComponentModel one, because nested types are found before using-imported ones.
        /// </summary>
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    #endregion
}
