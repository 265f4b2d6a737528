/*
 * Exchanges binary messages with a WebSocket server. A message class is marked with HeaderAttr.
 * ToBytes writes a 4-byte header of category, sub, encryption flag and Etc, then each public
 * property in GetProperties order, numbers big-endian and strings at a fixed width, and can
 * encrypt the body. WebSocketKernel's socket callbacks run off the main thread and only set static
 * fields or enqueue raw bytes. EndPoint.Update drains them on the main thread, parses bytes
 * through ParseBytesMessage using the type table built in Awake, and passes the result to every
 * registered IMessageHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using WebSocketSharp;

namespace ZaldeTro
{
    public enum MessageType { INCOMING, OUTCOMING }

    /// <summary>
    /// Registers itself with Websocket.instance on Awake and removes itself on destroy, so a
    /// Websocket must have woken first or Awake throws NullReferenceException.
    /// </summary>
    public abstract class AbstractHandler : MonoBehaviour, IMessageHandler
    {
        protected void Awake()
        {
            Websocket.instance.AddMessageHandler(this);
        }

        protected void OnDestroy()
        {
            Websocket.instance.RemoveMessageHandler(this);
        }

        /// <summary>
        /// Every parsed message of every type arrives here; the subclass picks out the ones it
        /// needs.
        /// </summary>
        public abstract void OnHandleMessage(BaseMessage msg);

        /// <summary>
        /// Open and close notifications are ignored for this kind of handler.
        /// </summary>
        public void OnOpen() { }

        public void OnClose(string season) { }
    }

    /// <summary>
    /// Abstract class for connecting with WebSocket server
    /// </summary>
    public abstract class EndPoint : MonoBehaviour
    {
        /// <summary>
        /// Null until Connect runs, so Send needs Connect first.
        /// </summary>
        protected WebSocketKernel socket;

        /// <summary>
        /// Maps category * 256 + sub to the message class; it is static, so ParseBytesMessage reads
        /// it without an endpoint reference.
        /// </summary>
        public static Dictionary<int, Type> incomingMessageDictionary;
        /// <summary>
        /// These static fields are written by the socket's threads and read by Update on the main
        /// thread; the open flag, error and close reason each hold only the latest event.
        /// </summary>
        public static bool staticOpen;
        public static string staticError, staticClose;
        public static Queue<byte[]> staticMessages = new Queue<byte[]>();

        /// <summary>
        /// Each endpoint has its own list; handlers are added through Websocket.instance.
        /// </summary>
        private List<IMessageHandler> messageHandlers = new List<IMessageHandler>();
        public bool IsDebug = true;

        public bool IsConnected { get; set; }

        /// <summary>
        /// Read by ByteBuffer.EncriptData and ParseBytesMessage; Websocket.Start sets it.
        /// </summary>
        public static string KEY;

        protected void SetKey(string aesKey)
        {
            KEY = aesKey;
        }

        /// <summary>
        /// Registers every BaseMessage subclass marked INCOMING. Each one needs a unique
        /// category/sub pair; a later wake registers the same types again.
        /// </summary>
        protected void Awake()
        {
            if (incomingMessageDictionary == null)
                incomingMessageDictionary = new Dictionary<int, Type>();

            Type baseType = typeof(BaseMessage);
            // Only the assembly that defines BaseMessage is scanned, so message classes in other
            // assemblies are never registered.
            var types = Assembly.GetAssembly(baseType).GetTypes().Where(type => type.IsSubclassOf(baseType)).ToList();

            foreach (Type type in types)
            {
                HeaderAttr header = (HeaderAttr)Attribute.GetCustomAttribute(type, typeof(HeaderAttr));

                if (header == null || header.Type != MessageType.INCOMING)
                    continue;

                // For example category 3 and sub 5 give key 773; a second class with the same pair
                // replaces the earlier one.
                incomingMessageDictionary[header.CategoryFlag * 256 + header.SubFlag] = type;
            }
        }

        /// <summary>
        /// Handles at most one event per frame, in the order open, one queued message, error,
        /// close. So 10 queued messages take 10 frames, and a pending error or close waits until
        /// the queue is empty.
        /// </summary>
        protected void Update()
        {
            if (staticOpen)
            {
                OnOpen();
                staticOpen = false;
            }
            else if (staticMessages.Count > 0)
            {
                byte[] bytes;
                lock (staticMessages)
                    bytes = staticMessages.Dequeue();
                OnMessage(bytes);
            }
            else if (!string.IsNullOrEmpty(staticError))
            {
                // An empty error text never reaches OnError, because of the IsNullOrEmpty check.
                OnError(staticError);
                staticError = null;
            }
            else if (staticClose != null)
            {
                // Only null is skipped here, so a close with an empty reason still calls OnClose.
                OnClose(staticClose);
                staticClose = null;
            }
        }

        /// <summary>
        /// Decodes base64 text and dispatches it; any exception from decoding, parsing or a handler
        /// is swallowed.
        /// </summary>
        public void OnMessage(string message)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(message);
                OnMessage(bytes);
            }
            catch { }
        }

        /// <summary>
        /// Bytes that do not parse to a known message are dropped. Handlers must not add or remove
        /// handlers while this loop runs, since changing a List during foreach throws
        /// InvalidOperationException.
        /// </summary>
        void OnMessage(byte[] bytes)
        {
            BaseMessage msg = BaseMessage.ParseBytesMessage(bytes);
            if (msg == null)
                return;

            foreach (var handler in messageHandlers)
            {
                handler.OnHandleMessage(msg);
            }
        }

        /// <summary>
        /// Overrides should call the base so IsConnected is set and the handlers are told.
        /// </summary>
        protected virtual void OnOpen()
        {
            Log("OnOpen");
            IsConnected = true;
            foreach (var handler in messageHandlers)
            {
                handler.OnOpen();
            }
        }

        protected virtual void OnError(string msg)
        {
            Log("OnError" + msg);
        }

        protected virtual void OnClose(string msg)
        {
            Log("OnClose" + msg);
            IsConnected = false;
            foreach (var handler in messageHandlers)
            {
                handler.OnClose(msg);
            }
        }

        /// <summary>
        /// Nothing is sent when ToBytes returns null, for example for a class with no attributes or
        /// a string property without StringMessageAttr.
        /// </summary>
        public void Send(BaseMessage obj)
        {
            byte[] bytes = obj.ToBytes();
            if (bytes != null)
                socket.Send(bytes);
        }

        /// <summary>
        /// Each call builds a new kernel that starts connecting on a background task and returns at
        /// once; the field then points to the new kernel.
        /// </summary>
        public void Connect(string url, GameObject objectEventHandler)
        {
            socket = new WebSocketKernel(url, this.gameObject);
        }

        public void AddMessageHandler(IMessageHandler msgHandler)
        {
            messageHandlers.Add(msgHandler);
        }

        public void RemoveMessageHandler(IMessageHandler msgHandler)
        {
            messageHandlers.Remove(msgHandler);
        }

        protected void Log(string msg)
        {
            if (IsDebug)
                Debug.Log(msg);
        }
    }

    /// <summary>
    /// Core of Representation connection to WebSocket server
    /// </summary>
    public class WebSocketKernel
    {
        private WebSocket ws;
        private GameObject objectEventHandler;

        /// <summary>
        /// Handlers are attached before Connect starts so no early event is missed; Connect then
        /// runs on a thread-pool task so the caller does not block.
        /// </summary>
        public WebSocketKernel(string url, GameObject objectEventHandler)
        {
            this.objectEventHandler = objectEventHandler;
            ws = new WebSocket(url);

            ws.OnOpen += new EventHandler(OnOpen);
            ws.OnClose += new EventHandler<CloseEventArgs>(OnClose);
            ws.OnError += new EventHandler<ErrorEventArgs>(OnError);
            ws.OnMessage += new EventHandler<MessageEventArgs>(OnMessage);

            // Pings are then raised through OnMessage, which drops them.
            ws.EmitOnPing = true;
            System.Threading.Tasks.Task.Run(() => ws.Connect());
        }

        /// <summary>
        /// These callbacks run on the socket's thread, so they only set EndPoint's static fields
        /// for Update to pick up.
        /// </summary>
        public void OnOpen(object sender, EventArgs args)
        {
            EndPoint.staticOpen = true;
        }

        public void OnClose(object sender, CloseEventArgs args)
        {
            EndPoint.staticClose = args.Reason;
        }

        public void OnError(object sender, ErrorEventArgs args)
        {
            EndPoint.staticError = args.Message;
        }

        public void OnMessage(object sender, MessageEventArgs args)
        {
            if (args.IsPing)
            {
                return;
            }

            // Raw frame bytes are queued as-is. Text frames also arrive as bytes here and are not
            // base64-decoded. The socket's thread adds while Update takes, so both lock the queue.
            lock (EndPoint.staticMessages)
                EndPoint.staticMessages.Enqueue(args.RawData);
        }

        /// <summary>
        /// Sending runs on a thread-pool task, so this returns before the bytes leave.
        /// </summary>
        public void Send(byte[] bytes)
        {
            System.Threading.Tasks.Task.Run(() => ws.Send(bytes));
        }
    }

    public abstract class BaseMessage
    {
        /// <summary>
        /// Serialize the message to array of byte to protocol.
        /// </summary>
        /// <returns></returns>
        public byte[] ToBytes()
        {
            ByteBuffer buff = new ByteBuffer();

            // The class's first attribute is cast to HeaderAttr, so HeaderAttr must come first; a
            // class with no attributes serializes to null.
            var customAttrs = this.GetType().GetCustomAttributes(false);
            if (customAttrs.Length == 0)
                return null;

            HeaderAttr header = (HeaderAttr)customAttrs[0];
            // An encrypted message with category 2, sub 7 and Etc 0 starts with the bytes 02 07 01
            // 00.
            buff.SetHeader(header.CategoryFlag, header.SubFlag, (byte)(header.WillEncrypt ? 1 : 0), header.Etc);

            // ParseBytesMessage reads properties in this same GetProperties order, so a class
            // reads back correctly only while that order matches.
            var properties = this.GetType().GetProperties();
            foreach (var property in properties)
            {
                var value = property.GetValue(this, null);
                // A null string is written as an empty one, so the later fields keep their place.
                if (property.PropertyType == typeof(string))
                {
                    StringMessageAttr strAttr =
                        (StringMessageAttr)Attribute.GetCustomAttribute(property, typeof(StringMessageAttr));
                    if (strAttr == null)
                        return null;

                    int length = strAttr.Length;
                    buff.Put(Convert.ToString(value), length);
                }
                else
                {
                    // Numbers go through Put(object); a property of any other type, such as bool,
                    // writes no bytes.
                    buff.Put(value);
                }
            }

            // Only the body after the 4 header bytes is encrypted; the header stays readable so
            // the receiver can pick the type and see the flag.
            if (header.WillEncrypt)
                buff.EncriptData();

            return buff.GetBytes();
        }

        /// <summary>
        /// Deserialize to an instance of specific classes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static BaseMessage ParseBytesMessage(byte[] bytes)
        {
            // Anything shorter than the header parses to null.
            if (bytes == null || bytes.Length < 4)
            {
                return null;
            }

            Byte category = bytes[0];
            Byte sub = bytes[1];
            Byte isEncoded = bytes[2];
            Byte etc = bytes[3];

            int key = category * 256 + sub;
            if (!EndPoint.incomingMessageDictionary.ContainsKey(key))
            {
                return null;
            }

            Type type = EndPoint.incomingMessageDictionary[category * 256 + sub];
            if (type == null)
            {
                return null;
            }

            // The message class needs a public parameterless constructor for CreateInstance.
            var msg = (BaseMessage)Activator.CreateInstance(type);//auto call contructor
            byte[] data = new byte[bytes.Length - 4];
            Array.Copy(bytes, 4, data, 0, data.Length);
            // Only a flag of exactly 1 means encrypted; any other value is read as plain data.
            if (isEncoded == 1)
                data = AES.Decrypt(data, EndPoint.KEY);

            var properties = msg.GetType().GetProperties();
            int offset = 0;
            foreach (var property in properties)
            {
                if (property.PropertyType == typeof(String)) // is string
                {
                    StringMessageAttr stringAttr = (StringMessageAttr)Attribute.GetCustomAttribute(property,
                        typeof(StringMessageAttr));
                    if (stringAttr == null)
                        return null;

                    // Each string takes exactly Length bytes, decoded as UTF-8 with every NUL
                    // removed, so Length 8 holding "abc" and five zero bytes gives "abc".
                    int strLength = stringAttr.Length;
                    byte[] strBytes = new byte[strLength];
                    // If the body is shorter than the fields need, Array.Copy throws and the
                    // exception leaves this method.
                    Array.Copy(data, offset, strBytes, 0, strLength);
                    var strValue = Encoding.UTF8.GetString(strBytes);
                    strValue = strValue.Replace("\0", string.Empty);
                    property.SetValue(msg, Convert.ChangeType(strValue, typeof(string)), null);
                    offset += strLength;
                }
                else
                {
                    // Sizes match what ByteBuffer.Put writes: int 4, byte 1, short 2, long 8,
                    // float 4.
                    int valueSize = 0;
                    if (property.PropertyType == typeof(int))
                        valueSize = 4;
                    else if (property.PropertyType == typeof(byte))
                        valueSize = 1;
                    else if (property.PropertyType == typeof(short))
                        valueSize = 2;
                    else if (property.PropertyType == typeof(long))
                        valueSize = 8;
                    else if (property.PropertyType == typeof(float))
                        valueSize = 4;

                    byte[] valueBytes = new byte[valueSize];
                    Array.Copy(data, offset, valueBytes, 0, valueSize);
                    // The wire order is big-endian, so int 1 arrives as 00 00 00 01 and is
                    // reversed before BitConverter reads it on a little-endian machine.
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(valueBytes);

                    object value = null;

                    if (property.PropertyType == typeof(int))
                        value = BitConverter.ToInt32(valueBytes, 0);
                    else if (property.PropertyType == typeof(byte))
                        value = valueBytes[0];
                    else if (property.PropertyType == typeof(short))
                        value = BitConverter.ToInt16(valueBytes, 0);
                    else if (property.PropertyType == typeof(long))
                        value = BitConverter.ToInt64(valueBytes, 0);
                    else if (property.PropertyType == typeof(float))
                        value = BitConverter.ToSingle(valueBytes, 0);

                    property.SetValue(msg, Convert.ChangeType(value, property.PropertyType), null);
                    offset += valueSize;
                }
            }

            // Bytes left after the last property are ignored.
            return msg;
        }
    }

    /// <summary>
    /// The message attribute to serialize and deserialize to the protocol.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class HeaderAttr : Attribute
    {
        /// <summary>
        /// Only classes marked INCOMING are registered for parsing in EndPoint.Awake.
        /// </summary>
        public MessageType Type { get; set; }
        public byte CategoryFlag { get; set; }
        public byte SubFlag { get; set; }
        /// <summary>
        /// When true, the body is encrypted with AES under EndPoint.KEY and header byte 2 is 1.
        /// </summary>
        public bool WillEncrypt { get; set; }
        /// <summary>
        /// Written unchanged as header byte 3.
        /// </summary>
        public byte Etc { get; set; }
    }

    /// <summary>
    /// The string message attribute to serialize and deserialize to the protocol.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringMessageAttr : Attribute
    {
        /// <summary>
        /// Fixed byte width of the string field: shorter text is padded with zeros, longer text is
        /// cut.
        /// </summary>
        public int Length { get; set; }
    }

    /// <summary>
    /// Nothing special. We just use it to put some values to the message. 
    /// </summary>
    public class ByteBuffer
    {
        /// <summary>
        /// Bytes are appended in call order; only SetHeader inserts at the front.
        /// </summary>
        private List<byte> buff = new List<byte>();

        public byte[] GetBytes()
        {
            return buff.ToArray();
        }

        /// <summary>
        /// Inserting at positions 0 to 3 places the header before any body bytes already put.
        /// </summary>
        public void SetHeader(byte flag, byte subflag, byte isEncoded, byte etc)
        {
            buff.Insert(0, flag);
            buff.Insert(1, subflag);
            buff.Insert(2, isEncoded);
            buff.Insert(3, etc);
        }

        /// <summary>
        /// Replaces every byte after the header with its AES encryption under EndPoint.KEY,
        /// removing the plain body and appending the result, whose length may differ; a header-only
        /// buffer is left as is.
        /// </summary>
        public void EncriptData()
        {
            int messageLenght = buff.Count - 4;

            if (messageLenght <= 0)
                return;

            byte[] data = new byte[messageLenght];

            Array.Copy(GetBytes(), 4, data, 0, messageLenght);

            data = AES.Encrypt(data, EndPoint.KEY);

            buff.RemoveRange(4, messageLenght);

            buff.AddRange(data);
        }

        /// <summary>
        /// Picks the overload by runtime type; any other type, including null, adds nothing.
        /// </summary>
        public void Put(object obj)
        {
            if (obj is byte)
                Put((byte)obj);
            else if (obj is short)
                Put((short)obj);
            else if (obj is int)
                Put((int)obj);
            else if (obj is long)
                Put((long)obj);
            else if (obj is float)
                Put((float)obj);
        }

        public void Put(byte b)
        {
            buff.Add(b);
        }

        /// <summary>
        /// Short 258 becomes 01 02 after the reverse on a little-endian machine.
        /// </summary>
        public void Put(short sh)
        {
            byte[] bytes = BitConverter.GetBytes(sh);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            buff.AddRange(bytes);
        }

        public void Put(int i)
        {
            byte[] bytes = BitConverter.GetBytes(i);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            buff.AddRange(bytes);
        }

        public void Put(long l)
        {
            byte[] bytes = BitConverter.GetBytes(l);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            buff.AddRange(bytes);
        }

        public void Put(float f)
        {
            byte[] bytes = BitConverter.GetBytes(f);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            buff.AddRange(bytes);
        }

        /// <summary>
        /// ASCII encoding turns non-ASCII characters into '?', and the result is cut or zero-padded
        /// to length; "abc" with length 5 gives the three letters and two zero bytes.
        /// </summary>
        public void Put(string str, int length)
        {
            byte[] strBytes = Encoding.ASCII.GetBytes(str);
            int lengthToCopy = length;
            if (strBytes.Length < length)
                lengthToCopy = strBytes.Length;

            byte[] fixedBytes = new byte[length];
            Array.Copy(strBytes, fixedBytes, lengthToCopy);
            buff.AddRange(fixedBytes);
        }
    }
}
