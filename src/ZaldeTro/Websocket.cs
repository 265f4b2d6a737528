/*
 * The concrete endpoint: Awake publishes the static instance and then builds the message table;
 * Start connects to serverUrlDev when IsDebug is set, else to serverUrl, and stores the encryption
 * key.
 */
using UnityEngine;

namespace ZaldeTro
{
    /// <summary>
    /// Called on the main thread from EndPoint.Update.
    /// </summary>
    public interface IMessageHandler
    {
        void OnOpen();

        void OnClose(string season);

        void OnHandleMessage(BaseMessage msg);
    }

    public class Websocket : EndPoint
    {
        public static Websocket instance { get; set; }

        [HideInInspector]
        public string sessionId { get; set; }
        public string serverUrl;
        public string serverUrlDev;

        public string EncriptKey = "AES_KEY_16_CHARS";

        /// <summary>
        /// new hides EndPoint.Awake; instance is set before base.Awake so handlers that wake later
        /// can register.
        /// </summary>
        protected new void Awake()
        {
            instance = this;
            base.Awake();
        }

        void Start()
        {
            Connect(IsDebug ? serverUrlDev : serverUrl, gameObject);
            // The key is set right after Connect; messages are only parsed in Update, which first
            // runs after Start.
            SetKey(EncriptKey);
        }

        public void Test()
        {
        }
    }
}
