using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Values are implicit, UnKnown 0 through TChinese 10, and each binary comment equals its
    /// value. Inserting a member shifts every language after it.
    /// </summary>
    [Serializable]
    public enum Languages
    {
        //0 未知 UnKnown	//0	//00000000	
        UnKnown,
        //1 中文	Chinese	//1	//00000001
        Chinese,
        //2 英语	English	//2	//00000010
        English,
        //3 意大利语	Italiano	//3	//00000011	
        Italiano,
        //4 法语	Francais	//4	//00000100
        Francais,
        //5 西班牙语	Espana	//5	//00000101
        Espana,
        //6 德语	Deutsch	//6	//00000110
        Deutsch,
        //7 葡萄牙语	Protugues	//7	//00000111
        Protugues,
        //8 俄语	Russian	//8	//00001000
        Russian,
        //9 日语	Japanese	//9	//00001001
        Japanese,
        //10 繁体中文	TChinese	//10	//00001010
        TChinese,

        // Short names the drivers use.
        CN = Chinese,
        CHN = Chinese,
        中文 = Chinese,
        EN = English
    }
}
