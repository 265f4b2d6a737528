/*
 * Defines the wire messages exchanged with the game server. Each class's HeaderAttr gives its
 * direction and a CategoryFlag/SubFlag pair, and its properties are the payload. The server looks
 * incoming types up by CategoryFlag * 256 + SubFlag, so CommonMessage is 257 and MoveMessage 513,
 * and each pair must stay unique within a direction.
 */
namespace ZaldeTro
{
    /// <summary>
    /// A request to the server. flag: 1 create room, 3 join room (requestData = room id), 6 quick
    /// join, 8 ready.
    /// </summary>
    [HeaderAttr(Type = MessageType.OUTCOMING, CategoryFlag = 1, SubFlag = 1, WillEncrypt = true)]
    public class CommonMessage : BaseMessage
    {
        public byte flag { get; set; }
        [StringMessageAttr(Length = 32)]
        public string requestData { get; set; } = "";
    }

    [HeaderAttr(Type = MessageType.INCOMING, CategoryFlag = 1, SubFlag = 2)]
    public class CommonResultMessage : BaseMessage
    {
        public byte RequestFlag { get; set; }
        /// <summary>
        /// Code is paired with RequestFlag, so this one type can answer any CommonMessage flag.
        /// </summary>
        public int Code { get; set; }
    }

    [HeaderAttr(Type = MessageType.INCOMING, CategoryFlag = 1, SubFlag = 3)]
    public class CommonResultExMessage : BaseMessage
    {
        /// <summary>
        /// Same answer as CommonResultMessage, with a string result added.
        /// </summary>
        public byte RequestFlag { get; set; }
        public int Code { get; set; }
        [StringMessageAttr(Length = 32)]
        public string resultData { get; set; }
    }

    [HeaderAttr(Type = MessageType.INCOMING, CategoryFlag = 1, SubFlag = 4)]
    public class QuickJoinResultMessage : BaseMessage
    {
        public int code { get; set; }
        public byte youAreInSlot { get; set; }
        [StringMessageAttr(Length = 32)]
        public string opponentName { get; set; }
    }

    /// <summary>
    /// move is GB.ChessMoveToInt in red's view.
    /// </summary>
    [HeaderAttr(Type = MessageType.OUTCOMING, CategoryFlag = 2, SubFlag = 1)]
    public class MoveMessage : BaseMessage
    {
        /// <summary>
        /// MoveMessage and MoveResultMessage carry the same int but differ in direction and
        /// SubFlag, so the client sends one type and receives the other.
        /// </summary>
        public int move { get; set; }
    }

    [HeaderAttr(Type = MessageType.INCOMING, CategoryFlag = 2, SubFlag = 2)]
    public class MoveResultMessage : BaseMessage
    {
        public int move { get; set; }
    }
}
