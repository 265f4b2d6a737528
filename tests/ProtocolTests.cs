/*
 * Tests the binary message format: packing a move into one int, the byte layout and parsing of
 * plain messages, and messages whose body after a 4-byte header is AES-encrypted. It also checks
 * that malformed input parses to null and that a second Websocket writes nothing to standard
 * error. The constructor makes sure the incoming message table is filled before any parse. It also
 * sets the key that the encryption tests pass to AES directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using ZaldeTro;

public class ProtocolTests
{
    const string Key = "AES_KEY_16_CHARS";

    /// <summary>
    /// Websocket.Awake fills the incoming message table; before the host's boot a Websocket made
    /// here fills it (on an object deactivated at once, so it never connects).
    /// </summary>
    public ProtocolTests()
    {
        if (EndPoint.incomingMessageDictionary == null)
            new GameObject("websocket").AddComponent<Websocket>().gameObject.SetActive(false);
        // Set on each construction so every test shares the key that the AES calls below also use.
        EndPoint.KEY = Key;
    }

    static byte[] Padded(string text, int length)
    {
        // The string is copied into a zero-filled array, so shorter text is padded with zero
        // bytes.
        byte[] bytes = new byte[length];
        Encoding.ASCII.GetBytes(text).CopyTo(bytes, 0);
        return bytes;
    }

    [Fact]
    public void MovesPackOneByteACoordinateAndUnpack()
    {
        // Each coordinate takes one byte, x1 highest: (1,2,3,4) packs to 0x01020304.
        Assert.Equal(0x01020304, GB.ChessMoveToInt(1, 2, 3, 4));
        GB.IntToChessPoint(GB.ChessMoveToInt(8, 9, 0, 7), out int x1, out int y1, out int x2, out int y2);
        Assert.Equal((8, 9, 0, 7), (x1, y1, x2, y2));
    }

    [Fact]
    public void PlainMessagesAreBigEndianWithFixedWidthStrings()
    {
        // Layout: type bytes 1,4, then two zero bytes, then code 300 as a big-endian int (00 00 01
        // 2C), the slot as one byte and the name in 32 bytes, 41 bytes in all.
        byte[] bytes = new byte[] { 1, 4, 0, 0, 0, 0, 1, 0x2C, 2 }.Concat(Padded("player1", 32)).ToArray();
        Assert.Equal(bytes, new QuickJoinResultMessage { code = 300, youAreInSlot = 2, opponentName = "player1" }.ToBytes());

        var quickJoin = Assert.IsType<QuickJoinResultMessage>(BaseMessage.ParseBytesMessage(bytes));
        Assert.Equal(300, quickJoin.code);
        Assert.Equal(2, quickJoin.youAreInSlot);
        Assert.Equal("player1", quickJoin.opponentName);

        Assert.Equal(new byte[] { 2, 1, 0, 0, 0x01, 0x02, 0x03, 0x04 }, new MoveMessage { move = 0x01020304 }.ToBytes());
        // The move is read as a signed big-endian int, so FF FF FF FE gives -2.
        var moveResult = Assert.IsType<MoveResultMessage>(BaseMessage.ParseBytesMessage(new byte[] { 2, 2, 0, 0, 0xFF, 0xFF, 0xFF, 0xFE }));
        Assert.Equal(-2, moveResult.move);
    }

    [Fact]
    public void EncryptedMessagesKeepThePlainHeaderAndDecryptWithTheKey()
    {
        byte[] bytes = new CommonMessage { flag = 3, requestData = "room7" }.ToBytes();
        // The 4-byte header stays unencrypted; here its third byte is 1, while the plain messages
        // above carry 0.
        Assert.Equal(new byte[] { 1, 1, 1, 0 }, bytes.Take(4));
        // The decrypted body is the flag byte followed by requestData padded to 32 bytes; null
        // data gives 32 zero bytes.
        Assert.Equal(new byte[] { 3 }.Concat(Padded("room7", 32)), AES.Decrypt(bytes.Skip(4).ToArray(), Key));
        byte[] noData = new CommonMessage { flag = 3, requestData = null }.ToBytes();
        Assert.Equal(new byte[] { 3 }.Concat(new byte[32]), AES.Decrypt(noData.Skip(4).ToArray(), Key));

        // The result body holds request flag 1, code 0 as a 4-byte int and "42" padded to 32
        // bytes.
        byte[] payload = new byte[] { 1, 0, 0, 0, 0 }.Concat(Padded("42", 32)).ToArray();
        byte[] incoming = new byte[] { 1, 3, 1, 0 }.Concat(AES.Encrypt(payload, Key)).ToArray();
        var result = Assert.IsType<CommonResultExMessage>(BaseMessage.ParseBytesMessage(incoming));
        Assert.Equal(1, result.RequestFlag);
        Assert.Equal(0, result.Code);
        Assert.Equal("42", result.resultData);
    }

    [Fact]
    public void ShortOrUnknownInputParsesToNull()
    {
        Assert.Null(BaseMessage.ParseBytesMessage(null));
        // Three bytes are shorter than a header, and type 9,9 is not in the table; neither case
        // throws.
        Assert.Null(BaseMessage.ParseBytesMessage(new byte[] { 1, 2, 0 }));
        Assert.Null(BaseMessage.ParseBytesMessage(new byte[] { 9, 9, 0, 0, 0, 0, 0, 0 }));
    }

    [Fact]
    public void ASecondWebsocketWakesWithoutAnError()
    {
        // The static instance is restored afterwards so later tests keep the host's Websocket;
        // standard error is captured to show that the second Awake writes nothing.
        Websocket current = Websocket.instance;
        TextWriter error = Console.Error;
        var written = new StringWriter();
        Console.SetError(written);
        try
        {
            new GameObject("websocket").AddComponent<Websocket>().gameObject.SetActive(false);
        }
        finally
        {
            Console.SetError(error);
            Websocket.instance = current;
        }
        Assert.Equal("", written.ToString());
    }
}
