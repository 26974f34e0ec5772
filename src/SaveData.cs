/*
 * Stores user options, ids and card data through ZDatabase's WriteEnc and ReadEnc calls under
 * fixed string keys. Each save method writes one group; LoadAll reads every key back into UserData
 * and UserCard, defaulting the three options to true when absent, and Clear removes all stored
 * fields.
 */
using UnityEngine;
using System;

public static class SaveData {
    public static void SaveOption(){
        ZMonoSingleton<ZDatabase>.instance.WriteEnc("OptionEnableBGM", UserData.Instance.userOption.enableBGM );
        ZMonoSingleton<ZDatabase>.instance.WriteEnc("OptionEnableSE", UserData.Instance.userOption.enableSE );
        ZMonoSingleton<ZDatabase>.instance.WriteEnc("OptionEnableLocalNotification", UserData.Instance.userOption.enableLocalNotification );
    }

    public static void SaveId(){
        ZMonoSingleton<ZDatabase>.instance.WriteEnc ("UUID", UserData.Instance.uuId);
        ZMonoSingleton<ZDatabase>.instance.WriteEnc ("PlatformID", UserData.Instance.platformId);
    }

    public static void SaveNewCard(){
        ZMonoSingleton<ZDatabase>.instance.WriteEnc ("Card", UserCard.Instance.Export());
    }

    public static void LoadAll(){
        UserData.Instance.uuId = ZMonoSingleton<ZDatabase>.instance.ReadEncString ("UUID");
        UserData.Instance.platformId = ZMonoSingleton<ZDatabase>.instance.ReadEncString ("PlatformID");
        UserData.Instance.userOption.enableBGM = ZMonoSingleton<ZDatabase>.instance.ReadEncBool ("OptionEnableBGM", true);
        UserData.Instance.userOption.enableSE = ZMonoSingleton<ZDatabase>.instance.ReadEncBool ("OptionEnableSE", true);
        UserData.Instance.userOption.enableLocalNotification = ZMonoSingleton<ZDatabase>.instance.ReadEncBool ("OptionEnableLocalNotification", true);

        string card = ZMonoSingleton<ZDatabase>.instance.ReadEncString ("Card");

        // The card string saved by SaveNewCard from UserCard.Export is handed back to
        // UserCard.Import here.
        UserCard.Instance.Import (card);
    }

    public static void Clear(){
        ZMonoSingleton<ZDatabase>.instance.RemoveAllFields ();
    }

}
