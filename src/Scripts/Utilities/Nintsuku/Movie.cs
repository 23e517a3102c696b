using System.Collections.Generic;
using UnityEngine;

namespace Utilities.Nintsuku
{
    /// <summary>
    /// プレイ録画（Everyplay）のまとめ
    /// </summary>
    public class Movie
    {
        protected Movie()
        {
        }

        // 今回のプレイで録画を使ったか
        private static bool isRecOn = false;

        // 録画にマイク音声を入れるか
        private static bool isMicOn = false;

        /// <summary>
        /// 端末が録画できるか
        /// </summary>
        public static bool IsSupported()
        {
            return Everyplay.IsRecordingSupported();
        }

        /// <summary>
        /// オプションで録画が ON か（0 = ON, 1 = OFF）
        /// </summary>
        public static bool RecOn()
        {
            return IsSupported() && PlayerPrefs.GetInt(OptionsSettingPanel.KeyMovieRecoding, 0) == 0;
        }

        public static void SetRecOn(bool on)
        {
            isRecOn = on;
        }

        public static bool IsRecOn()
        {
            return isRecOn;
        }

        public static void SetMicOn(bool on)
        {
            isMicOn = on;
        }

        public static bool IsRecording()
        {
            return Everyplay.IsRecording();
        }

        public static void StartRecording()
        {
            if (RecOn() && !Everyplay.IsRecording())
            {
                Everyplay.StartRecording();
            }
        }

        public static void StopRecording()
        {
            Everyplay.StopRecording();
        }

        public static void PauseRecording(bool pause)
        {
            if (pause)
            {
                Everyplay.PauseRecording();
            }
            else
            {
                Everyplay.ResumeRecording();
            }
        }

        /// <summary>
        /// ステージのベスト記録を録画するか（1 = ON）
        /// </summary>
        public static bool IsStageRecOn()
        {
            return PlayerPrefs.GetInt(OptionsSettingPanel.KeyMovieRecodingStage, 1) == 1;
        }

        public static void SetStageRecOn(bool on)
        {
            PlayerPrefs.SetInt(OptionsSettingPanel.KeyMovieRecodingStage, on ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// エディットを録画するか（1 = ON）
        /// </summary>
        public static bool IsEditRecOn()
        {
            return PlayerPrefs.GetInt(OptionsSettingPanel.KeyMovieRecodingEdit, 1) == 1;
        }

        public static void SetEditRecOn(bool on)
        {
            PlayerPrefs.SetInt(OptionsSettingPanel.KeyMovieRecodingEdit, on ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 録画をシェアする。key が空なら最後の録画を再生する
        /// </summary>
        public static void ShareMovie(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                Everyplay.PlayLastRecording();
                return;
            }
            Everyplay.SetMetadata(new Dictionary<string, object> { { key, value } });
            Everyplay.ShowSharingModal();
        }

        /// <summary>
        /// 録画が OFF のときのお知らせ
        /// </summary>
        public static void ShowSettingsOffDialog()
        {
            DefaultDialog.ShowDialog(Localization.Get("Authority_Error_Rec_Title"), Localization.Get("Authority_Error_Rec_Message"));
        }

        /// <summary>
        /// 録画の一覧画面
        /// </summary>
        public static void PresentLobiPlay()
        {
            Everyplay.Show();
        }
    }
}
