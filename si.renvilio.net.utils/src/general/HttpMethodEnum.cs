/*
 * Names HTTP verbs, with POST and PUT split by body format.
 */
namespace si.renvilio.net.utils.general
{
    public enum HttpMethodEnum
    {
        DELETE, GET, POSTTEXT, POSTJSON, POSTMULTIPART, PUTTEXT, PUTJSON, PUTMULTIPART
    }
}
