// Stand-in for the SQL Server that holds the retail database; not part of the library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SqlServerStandIn
{
    /// <summary>
    /// The part of MS-TDS 7.4 that SqlClient uses for the library's calls: PRELOGIN and LOGIN7
    /// without encryption, SQL batches of the form EXECUTE name 'v','v',..., and RPC calls whose
    /// parameters are strings or a table of strings. Each call goes to the RetailDatabase and comes
    /// back as a one-column result set named Msg, or as an ERROR token.
    /// </summary>
    public class TdsServer
    {
        private static readonly byte[] _collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly RetailDatabase _database;
        private TcpListener _listener;

        public TdsServer(RetailDatabase database)
        {
            _database = database;
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the port (0 takes a free one) and returns the port.
        /// </summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient _client = await _listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(_client));
                }
            });
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream _stream = client.GetStream())
            {
                try
                {
                    byte _type;
                    byte[] _payload;
                    // Any message type other than prelogin, login, batch or RPC, such as an
                    // attention, is read and gets no reply here; SQL Server answers an attention
                    // with a DONE that carries the attention bit.
                    while ((_payload = ReadMessage(_stream, out _type)) != null)
                    {
                        if (_type == 0x12)
                        {
                            Send(_stream, 0x04, PreloginReply());
                        }
                        else if (_type == 0x10)
                        {
                            Send(_stream, 0x04, LoginReply());
                        }
                        else if (_type == 0x01 || _type == 0x03)
                        {
                            Send(_stream, 0x04, Execute(_type, _payload));
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went away in the middle of a message.
                }
            }
        }

        /// <summary>
        /// Reads packets until one carries the end-of-message bit, and returns their payloads
        /// joined, or null when the client has closed the connection.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream _message = new MemoryStream();
            byte[] _header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(stream, _header, 8))
                {
                    return null;
                }
                type = _header[0];
                byte[] _payload = new byte[((_header[2] << 8) | _header[3]) - 8];
                if (!ReadFully(stream, _payload, _payload.Length))
                {
                    return null;
                }
                _message.Write(_payload, 0, _payload.Length);
                if ((_header[1] & 0x01) != 0)
                {
                    return _message.ToArray();
                }
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int _read = 0;
            while (_read < count)
            {
                int n = stream.Read(buffer, _read, count - _read);
                if (n == 0)
                {
                    return false;
                }
                _read += n;
            }
            return true;
        }

        /// <summary>
        /// Sends a message in packets of at most 4096 bytes, the last one marked end-of-message.
        /// </summary>
        private static void Send(Stream stream, byte type, byte[] data)
        {
            int _offset = 0;
            byte _packetId = 1;
            do
            {
                // Packets are capped at 4096 bytes whatever packet size the login asked for, while
                // SQL Server uses the size agreed at login.
                int _size = Math.Min(4096 - 8, data.Length - _offset);
                bool _last = _offset + _size == data.Length;
                byte[] _packet = new byte[_size + 8];
                _packet[0] = type;
                _packet[1] = (byte)(_last ? 0x01 : 0x00);
                _packet[2] = (byte)((_size + 8) >> 8);
                _packet[3] = (byte)(_size + 8);
                _packet[6] = _packetId++;
                Array.Copy(data, _offset, _packet, 8, _size);
                stream.Write(_packet, 0, _packet.Length);
                _offset += _size;
            }
            while (_offset < data.Length);
        }

        /// <summary>
        /// VERSION, ENCRYPTION (not supported, so no TLS), INSTOPT, THREADID (empty) and MARS.
        /// </summary>
        private static byte[] PreloginReply()
        {
            return new byte[]
            {
                0x00, 0x00, 26, 0x00, 6,
                0x01, 0x00, 32, 0x00, 1,
                0x02, 0x00, 33, 0x00, 1,
                0x03, 0x00, 34, 0x00, 0,
                0x04, 0x00, 34, 0x00, 1,
                0xFF,
                0x10, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x02,
                0x00,
                0x00
            };
        }

        /// <summary>
        /// Accepts any login: the collation, LOGINACK for TDS 7.4, then DONE.
        /// </summary>
        private static byte[] LoginReply()
        {
            MemoryStream _data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(_data);
            // Only a collation change is sent. SQL Server also sends database, language and
            // packet-size changes and INFO messages after a login.
            w.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
            w.Write(_collation);
            w.Write((byte)0x00);
            string _program = "SqlServerStandIn";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + _program.Length * 2 + 4));
            w.Write((byte)0x01);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarchar(w, _program);
            w.Write(new byte[] { 0x10, 0x00, 0x00, 0x00 });
            WriteDone(w, 0xFD, 0x00, 0);
            return _data.ToArray();
        }

        /// <summary>
        /// Runs a SQL batch (0x01) or an RPC call (0x03) and builds the reply.
        /// </summary>
        private byte[] Execute(byte type, byte[] payload)
        {
            MemoryStream _data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(_data);
            byte _done = (byte)(type == 0x01 ? 0xFD : 0xFE);
            string _procedure = "";
            List<object> _args = new List<object>();
            try
            {
                int _headers = BitConverter.ToInt32(payload, 0);
                if (type == 0x01)
                {
                    ParseExecute(Encoding.Unicode.GetString(payload, _headers, payload.Length - _headers), out _procedure, _args);
                }
                else
                {
                    _procedure = ParseRpc(new BinaryReader(new MemoryStream(payload, _headers, payload.Length - _headers)), _args);
                }
                List<string> _rows = _database.Call(_procedure, _args);
                Console.WriteLine(_procedure + " " + string.Join(", ", _args.Select(Show)) + " -> " + _rows.Count(r => r != "") + " message(s)");

                w.Write((byte)0x81);
                w.Write((ushort)1);
                w.Write((uint)0);
                w.Write((ushort)0x0001);
                w.Write((byte)0xE7);
                w.Write((ushort)8000);
                w.Write(_collation);
                WriteBVarchar(w, "Msg");
                foreach (string _row in _rows)
                {
                    w.Write((byte)0xD1);
                    w.Write((ushort)(_row.Length * 2));
                    w.Write(Encoding.Unicode.GetBytes(_row));
                }
                // For an RPC call no RETURNSTATUS token comes before this DONEPROC, though SQL
                // Server sends one for a procedure call.
                WriteDone(w, _done, 0x10, _rows.Count);
            }
            catch (SqlServerError e)
            {
                Console.WriteLine(_procedure + " " + string.Join(", ", _args.Select(Show)) + " -> error " + e.Number + ": " + e.Message);
                string _server = "SqlServerStandIn";
                w.Write((byte)0xAA);
                w.Write((ushort)(4 + 1 + 1 + 2 + e.Message.Length * 2 + 1 + _server.Length * 2 + 1 + _procedure.Length * 2 + 4));
                w.Write(e.Number);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)e.Message.Length);
                w.Write(Encoding.Unicode.GetBytes(e.Message));
                WriteBVarchar(w, _server);
                WriteBVarchar(w, _procedure);
                w.Write(1);
                WriteDone(w, _done, 0x02, 0);
            }
            return _data.ToArray();
        }

        private static string Show(object value)
        {
            TableValue _table = value as TableValue;
            return _table == null ? "'" + value + "'" : "(table of " + _table.Columns + " columns, " + _table.Rows.Count + " rows)";
        }

        /// <summary>
        /// Reads EXECUTE (or EXEC), the procedure name, then comma-separated '...' literals in which
        /// '' stands for one quote. A literal may follow the name with no space between.
        /// </summary>
        private static void ParseExecute(string text, out string procedure, List<object> args)
        {
            int i = 0;
            procedure = "";
            string _verb = Word(text, ref i);
            // Any other batch, a SELECT for example, fails with error 102 here, though SQL Server
            // would run it.
            if (!_verb.Equals("EXECUTE", StringComparison.OrdinalIgnoreCase) && !_verb.Equals("EXEC", StringComparison.OrdinalIgnoreCase))
            {
                throw Syntax(text, i - _verb.Length);
            }
            procedure = Word(text, ref i);
            if (procedure == "")
            {
                throw Syntax(text, i);
            }
            SkipSpace(text, ref i);
            while (i < text.Length && text[i] == '\'')
            {
                StringBuilder _literal = new StringBuilder();
                int _start = i++;
                while (true)
                {
                    if (i >= text.Length)
                    {
                        throw Syntax(text, _start);
                    }
                    if (text[i] == '\'' && (i + 1 >= text.Length || text[i + 1] != '\''))
                    {
                        i++;
                        break;
                    }
                    i += text[i] == '\'' ? 2 : 1;
                    _literal.Append(text[i - 1]);
                }
                args.Add(_literal.ToString());
                SkipSpace(text, ref i);
                if (i < text.Length && text[i] == ',')
                {
                    i++;
                    SkipSpace(text, ref i);
                    if (i >= text.Length || text[i] != '\'')
                    {
                        throw Syntax(text, i);
                    }
                }
            }
            if (i < text.Length && text[i] == ';')
            {
                i++;
                SkipSpace(text, ref i);
            }
            if (i < text.Length)
            {
                throw Syntax(text, i);
            }
        }

        private static string Word(string text, ref int i)
        {
            SkipSpace(text, ref i);
            int _start = i;
            while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
            {
                i++;
            }
            return text.Substring(_start, i - _start);
        }

        private static void SkipSpace(string text, ref int i)
        {
            while (i < text.Length && char.IsWhiteSpace(text[i]))
            {
                i++;
            }
        }

        private static SqlServerError Syntax(string text, int at)
        {
            string _near = new string(text.Substring(Math.Min(at, text.Length)).TakeWhile(c => !char.IsWhiteSpace(c) && c != ',').ToArray());
            return new SqlServerError(102, "Incorrect syntax near '" + (_near == "" ? text.Trim() : _near) + "'.");
        }

        /// <summary>
        /// Reads the procedure name, the option flags, then each parameter's name, status,
        /// TYPE_INFO and value, and returns the name.
        /// </summary>
        private static string ParseRpc(BinaryReader r, List<object> args)
        {
            string _procedure = Encoding.Unicode.GetString(r.ReadBytes(r.ReadUInt16() * 2));
            r.ReadUInt16();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                // Parameter names and status flags are read and dropped, so arguments bind only by
                // position and no output parameter is returned. SQL Server binds named parameters
                // by name.
                r.ReadBytes(r.ReadByte() * 2);
                r.ReadByte();
                byte _type = r.ReadByte();
                if (_type == 0xF3)
                {
                    args.Add(ReadTable(r));
                }
                else
                {
                    args.Add(ReadString(r, ReadStringInfo(r, _type)));
                }
            }
            return _procedure;
        }

        /// <summary>
        /// A table-valued parameter: three empty name parts, the columns' metadata, no optional
        /// tokens, then the rows, each one 0x01 and a value a column, ended by 0x00.
        /// </summary>
        private static TableValue ReadTable(BinaryReader r)
        {
            for (int i = 0; i < 3; i++)
            {
                r.ReadBytes(r.ReadByte() * 2);
            }
            TableValue _table = new TableValue();
            _table.Columns = r.ReadUInt16();
            ushort[] _maxLengths = new ushort[_table.Columns];
            for (int c = 0; c < _table.Columns; c++)
            {
                r.ReadUInt32();
                r.ReadUInt16();
                _maxLengths[c] = ReadStringInfo(r, r.ReadByte());
                r.ReadBytes(r.ReadByte() * 2);
            }
            r.ReadByte();
            while (r.ReadByte() == 0x01)
            {
                _table.Rows.Add(_maxLengths.Select(m => ReadString(r, m)).ToArray());
            }
            return _table;
        }

        /// <summary>
        /// TYPE_INFO of an nvarchar: its maximum length (0xFFFF for nvarchar(max)) and collation.
        /// </summary>
        private static ushort ReadStringInfo(BinaryReader r, byte type)
        {
            if (type != 0xE7)
            {
                // Parameters of any other type, int for example, fail here with error 206, though
                // SQL Server accepts them.
                throw new SqlServerError(206, "Operand type clash: type 0x" + type.ToString("X2") + " is not nvarchar.");
            }
            ushort _maxLength = r.ReadUInt16();
            r.ReadBytes(5);
            return _maxLength;
        }

        /// <summary>
        /// An nvarchar value: PLP chunks for nvarchar(max), else a USHORT length; null for NULL.
        /// </summary>
        private static string ReadString(BinaryReader r, ushort maxLength)
        {
            if (maxLength != 0xFFFF)
            {
                ushort _length = r.ReadUInt16();
                return _length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(_length));
            }
            if (r.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream _value = new MemoryStream();
            uint _chunk;
            while ((_chunk = r.ReadUInt32()) != 0)
            {
                _value.Write(r.ReadBytes((int)_chunk));
            }
            return Encoding.Unicode.GetString(_value.ToArray());
        }

        private static void WriteBVarchar(BinaryWriter w, string value)
        {
            w.Write((byte)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }

        private static void WriteDone(BinaryWriter w, byte token, ushort status, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(rows);
        }
    }
}
