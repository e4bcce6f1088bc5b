/*
 * Static table of interface strings with one row per message: column 0 is a lookup key, column 1
 * the Chinese text and column 2 the English text.
 */
using UnityEngine;

public class K_GeneralLanguageTextLibrary {


    /// <summary>
    /// In a rectangular array every row must hold exactly three strings or it will not compile, and
    /// an embedded \n splits a message onto two lines.
    /// </summary>
    public static string[,] text =                                                                                                                                                                                                                                                                                                               
    {
         {"ClickScreenEnterGame","點擊螢幕進入遊戲","Click screen enter game"},
         {"SaveConfirm","此動作會將雲端資料覆蓋\n確定要這樣做？","This action will cloud data coverage\nAre you sure you want to do this?"},
         {"LoadConfirm","此動作會將當前資料覆蓋\n確定要這樣做？","This action will overwrite the current data\nAre you sure you want to do this?"},
         {"Save","存擋中","Saving"},
         {"Load","讀取中","Loading"},
         {"SaveOK","保存數據完成","Save database was finished"},
         {"LoadOK","讀取數據完成","Load data finished"},
         {"SignoutOK","登出成功","Sign out successfully"},
         {"SaveDateTime","上一次存檔日期","Last archive date"},
         {"SaveDateTimeNot","未存檔過","Not archived"},
         {"","",""},

    };
}
