/*
 * Sends a feedback entry to the server's FeedBack Send endpoint through JsonController as
 * name/value pairs: user id, numeric type, comment and app version. The callback only logs an
 * error when the response is null, and no result is passed back to the caller.
 */
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    public static class FeedBack
    {
        public static void Send( string generate_id,  int type, string comment, string app_ver )
        {
            var action = new System.Action<JsonBase>((JsonBase json) => {
                    if (json == null) {
                        Debug.LogError("InsertGameNormal : 通信失敗");
                    }
                });
            new JsonController(Url.FeedBack( "Send" ),
                null, null,
                "generate_id", generate_id,
                "type", type,
                "comment", comment,
                "app_ver", app_ver).Start(action);
        }
    }
}
