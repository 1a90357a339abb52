/*
 * Field-only records that mainfunc's store-name and comcode lookups fill and return.
 */
namespace dblib;

public class cPOS_NM_STORE
{
    public string MsgId, NO_STORE, NM_STORE, KEY_TEXT;
}

public class cPOS_passwd
{
    public string comcode;
}
