using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace DeviceAccess
{
    /// <summary>
    /// Sends controller commands whose first byte is the opcode, with little-endian multi-byte
    /// fields from BitConverter on x86, over a transfer channel.
    /// </summary>
    class HidCommandTransport : ChipConfig.DeviceBase
    {
        public HidCommandTransport( Device.TransferChannel channel ) { base.SetTransport( channel ); }
        #region Command specific code
        /// <summary>
        /// The request carries the element count, not the byte length, so count must fit in a byte.
        /// The reply is size*count bytes written into data at offset.
        /// </summary>
        bool ReadCommand( CommandCode command, Array data, int offset, int size, int count )
        {
            int length = size * count;
            byte[] request = { (byte)(command), (byte)(count) };
            return this.GetTransport().TransferBlock( request, data, offset, length );
        }
        bool ReadCommandChunked( CommandCode command, Array data, int offset, int size, int count )
        {
            // IsEnabled() on the transport supplies the maximum reply size; for example 60 with
            // 4-byte words gives a chunk of 15. A size larger than that gives a chunk of 0 and an
            // endless loop.
            int chunk = this.GetTransport().IsEnabled() / size;
            int position = offset;
            // Full chunks are sent first, then one shorter tail request. Any failure stops the
            // loop and returns false, and data before it is left partly filled.
            while ( count >= chunk )
            {
                if ( !this.ReadCommand( command, data, position, size, chunk ) ) return false;
                else position += chunk * size;
                count -= chunk;
            }
            if ( count > 0 && !this.ReadCommand( command, data, position, size, count ) ) return false;
            else return true;
        }
        bool WriteCommand( CommandCode command, Array data, int offset, int size, int count )
        {
            int length = count * size;
            byte[] request = new byte[2 + length];
            request[ 0 ] = (byte)(command);
            request[ 1 ] = (byte)(count);
            Buffer.BlockCopy( data, offset, request, 2, length );
            return this.GetTransport().VerifyAll( request );
        }
        bool WriteCommandChunked( CommandCode command, Array data, int offset, int size, int count )
        {
            // Two bytes are reserved for the opcode and count header, so with a limit of 60 and
            // 2-byte halfwords the chunk is 29.
            int chunk = ( this.GetTransport().IsEnabled() - 2 ) / size;
            int position = offset;
            while ( count >= chunk )
            {
                if ( !this.WriteCommand( command, data, position, size, chunk ) ) return false;
                else position += chunk * size;
                count -= chunk;
            }
            if ( count > 0 && !this.WriteCommand( command, data, position, size, count ) ) return false;
            else return true;
        }
        #endregion

        public override bool IsReady() { return true; }
        public override bool SetAddress( uint address )
        {
            // The opcode is followed by the 4-byte address.
            byte[] request = { (byte)( 0xC0 ), 0x00, 0x00, 0x00, 0x00 };
            BitConverter.GetBytes( address ).CopyTo( request, 1 );
            return this.GetTransport().VerifyAll( request );
        }
        public override uint[] ReadWords32( int count )
        {
            uint[] result = new uint[ count ];
            // A failed read in any chunk returns null; the result is never a partial array.
            if ( this.ReadCommandChunked( CommandCode.ReadWords, result, 0, 4, count ) ) return result;
            else return null;
        }
        public override ushort[] ReadWords16( int count )
        {
            ushort[] result = new ushort[count];
            if ( this.ReadCommandChunked( CommandCode.ReadHalfWords, result, 0, 2, count ) ) return result;
            else return null;
        }

        public override byte[] ReadBytes( int count )
        {
            byte[] result = new byte[count];
            if ( this.ReadCommandChunked( CommandCode.ReadBytes, result, 0, 1, count ) ) return
                result; else return null;
        }
        /// <summary>
        /// The write methods discard the success result, so a failed transfer goes unreported to
        /// the caller.
        /// </summary>
        public override void WriteWords32( uint[] data )
        {
            this.WriteCommandChunked( CommandCode.WriteWords, data, 0, 4, data.Length );
        }
        public override void WriteWords16( ushort[] data )
        {
            this.WriteCommandChunked( CommandCode.WriteHalfWords, data, 0, 2, data.Length );
        }
        public override void WriteBytes( byte[] data )
        {
            this.WriteCommandChunked( CommandCode.WriteBytes, data, 0, 1, data.Length );
        }
        public override byte[] ReadFrame( int count )
        {
            byte[] result = new byte[ count ];
            // This is a single transfer with no chunking, so count must fit in one reply and in
            // the one-byte count field.
            if ( this.ReadCommand( CommandCode.ReadBuffer, result, 0, 1, result.Length ) ) return result; else return null;
        }
        public override bool IsBusy() { return false; }
        public override bool SendCommand( Capture.Channel channel )
        {
            byte[] request = { (byte)(0xCA), channel.GetCode() };
            return this.GetTransport().VerifyAll( request );
        }
        public override byte ReadStatusByte()
        {
            // The status byte is the register at offset 8. A failed read returns 0, which cannot
            // be told apart from a real status of 0.
            byte[] response = this.ReadSpan( 0x08, 1 );
            if ( response != null ) return response[0]; else return 0;
        }
        public override byte[] ReadRange( int offset, int count )
        {
            // Offset and count are truncated to one byte each.
            byte[] request = { (byte)(CommandCode.ReadRegion), (byte)(offset), (byte)(count) };
            return this.GetTransport().TransferBytes( request, count );
        }
        public override byte[] ReadSpan( int offset, int count )
        {
            byte[] request = { (byte)(CommandCode.ReadRegionAlt), (byte)(offset), (byte)(count) };
            return this.GetTransport().TransferBytes( request, count );
        }
        public override bool TrySendCommand( Capture.Channel channel )
        {
            // The two trailing constant bytes are part of the command as sent.
            byte[] request = { (byte)(CommandCode.RouteMode), channel.GetCode(), (byte)(0xFA), (byte)(0xEC) };
            return this.GetTransport().VerifyAll( request );
        }
        public override bool IsEnabled() { return false; }
        public override Control.TouchInputMode Transform( Control.TouchInputMode mode )
        {
            throw new NotSupportedException();
        }
        public override uint ReadWord( uint address )
        {
            byte[] request = { (byte)(CommandCode.ExchangeWord), 0, 0, 0, 0 };
            BitConverter.GetBytes( address ).CopyTo( request, 1 );
            byte[] response = this.GetTransport().TransferBytes( request, 4 );
            // A failed read returns 0xFFFFFFFF.
            if ( response != null ) return BitConverter.ToUInt32( response, 0 ); else return ~0U;
        }
        public override ushort ReadCount()
        {
            byte[] request = { (byte)(CommandCode.StatusWord) };
            byte[] response = this.GetTransport().TransferBytes( request, 2 );
            // A failed read returns 32, not 0.
            if ( response != null ) return BitConverter.ToUInt16( response, 0 ); else return 32;
        }

        public override bool WriteFields( uint first, uint second = 0, uint third = 0, uint fourth = 0, uint fifth = 0 )
        {
            // The layout is 1 opcode byte plus five 4-byte fields, 21 bytes in total. Arguments
            // that are left out are sent as zero.
            byte[] request = new byte[ 21 ];
            request[0] = (byte)( CommandCode.Window );
            BitConverter.GetBytes( first ).CopyTo( request, 1 );
            BitConverter.GetBytes( second ).CopyTo( request, 5 );
            BitConverter.GetBytes( third ).CopyTo( request, 9 );
            BitConverter.GetBytes( fourth ).CopyTo( request, 13 );
            BitConverter.GetBytes( fifth ).CopyTo( request, 17 );
            return this.GetTransport().VerifyAll( request );
        }

        public override bool TryReadInt( out int value )
        {
            byte[] response = this.ReadFrame( 4 );
            if ( response != null ) { value = BitConverter.ToInt32( response, 0 ); return true; } else { value = 0; return false; }
        }
        public override bool TryWriteWord( uint address, uint value = 0 )
        {
            byte[] request = new byte[9];
            request[ 0 ] = (byte)(CommandCode.Range); BitConverter.GetBytes( address ).CopyTo( request, 1 ); BitConverter.GetBytes( value ).CopyTo( request, 5 );
            return this.GetTransport().VerifyAll( request );
        }
        public override bool ConfigureWord( uint address, uint value = 0 )
        {
            byte[] request = new byte[9];
            request[ 0 ] = (byte)(CommandCode.SetOffset); BitConverter.GetBytes( address ).CopyTo( request, 1 ); BitConverter.GetBytes( value ).CopyTo( request, 5 );
            return this.GetTransport().VerifyAll( request );
        }
        public override bool Initialize()
        {
            byte[] request = { (byte)(CommandCode.Calibrate), 0xB9, 0x0C, 0x8A, 0x24 };
            return this.GetTransport().VerifyAll( request );
        }
        public override bool IsBitSet( uint address )
        {
            // Only the low 3 bytes of the address are sent.
            byte[] request = { (byte)(CommandCode.SetAddress), 0, 0, 0 };
            Buffer.BlockCopy( BitConverter.GetBytes( address ), 0, request, 1, 3 );
            return this.GetTransport().VerifyAll( request );
        }
        public override byte[] ReadBlock( int count )
        {
            byte[] result = new byte[ count ];
            if ( this.ReadCommandChunked( CommandCode.ReadRegisters, result, 0, 1, result.Length ) ) return result; else return null;
        }
        public override bool CheckBits( uint address, uint length )
        {
            byte[] request = new byte[ 3 ];
            // The address is given as a 4 KiB page. The page count covers the span rounded up: for
            // example 0x1800 with length 0x1000 gives page 1, and (0x800+0x1000+0xFFF)>>12 = 2
            // pages.
            request[ 0 ] = 0xD2; request[ 1 ] = (byte)(address >> 12); request[ 2 ] = (byte)( ( ( address & 0xFFF ) + length + 0xFFF ) >> 12 );
            // After a command is accepted, each call waits up to 5000 for the device to report
            // ready.
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 );
        }
        protected bool WriteBlock2( byte[] data, int offset, int count )
        {
            byte[] request = new byte[ 2 + count ];
            request[ 0 ] = 0xD3; request[ 1 ] = (byte)(count); Buffer.BlockCopy( data, offset, request, 2, count );
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 );
        }
        public override bool WriteBlock( byte[] data, int offset, int count )
        {
            int remaining = count;
            int position = offset;
            // Two bytes are reserved for the 0xD3 header. A span that is an exact multiple still
            // ends with no empty tail write.
            int chunk = this.GetTransport().IsEnabled() - 2;
            while ( remaining >= chunk )
            {
                if ( !this.WriteBlock2( data, position, chunk ) ) return false;
                else position += chunk;
                remaining -= chunk;
            }
            if ( remaining > 0 && !this.WriteBlock2( data, position, remaining ) ) return false;
            else return true;
        }
        public override bool ApplyState( Device.StateCode state )
        {
            unchecked
            {
                // The code is sent together with its bitwise complement; for example 0x0001 is
                // followed by 0xFFFE. unchecked allows the narrowing to 16 bits.
                ushort code = (ushort)(state);
                byte[] request = { (byte)(CommandCode.SetCode), 0, 0, 0, 0 };
                BitConverter.GetBytes( code ).CopyTo( request, 1 );
                BitConverter.GetBytes( (ushort)( ~code ) ).CopyTo( request, 3 );
                return this.GetTransport().VerifyAll( request );
            }
        }
        public override uint ReadField( uint address, int length, uint seed = 0 )
        {
            byte[] request = new byte[ 9 ];
            request[ 0 ] = 0xD5;
            Buffer.BlockCopy( BitConverter.GetBytes( address ), 0, request, 1, 3 );
            // The fields are packed as a 3-byte address, a 3-byte length and a 2-byte seed. The
            // result is a 16-bit value read back after ready, and 0 means failure.
            Buffer.BlockCopy( BitConverter.GetBytes( length ), 0, request, 4, 3 );
            Buffer.BlockCopy( BitConverter.GetBytes( seed ), 0, request, 7, 2 );
            // If ReadFrame fails it returns null, and ToUInt16 then throws instead of returning 0.
            if ( this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 ) ) return BitConverter.ToUInt16( this.ReadFrame( 2 ), 0 ); else return 0;
        }
        public override uint ReadCounter()
        {
            byte[] request = { (byte)(0xD6) };
            byte[] response = new byte[ 2 ];
            if ( this.GetTransport().TransferAll( request, response ) ) return BitConverter.ToUInt16( response, 0 ); else return 0;
        }
        public override bool SetFlag( uint address, bool flag = false )
        {
            byte[] request = { (byte)(0xD7), 0x00, 0x00, 0x00 };
            request[ 1 ] = ( flag ? (byte)(0x01) : (byte)(0x00) ); request[ 2 ] = (byte)( address );
            request[ 3 ] = (byte)( address >> 8 );
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 );
        }
        public override byte[] ExchangeBlock( byte[] data, int responseLength )
        {
            byte[] request = new byte[ 3 + data.Length ];
            request[ 0 ] = (byte)(CommandCode.ExchangeBuffer); request[ 1 ] = (byte)responseLength; request[ 2 ] = (byte)( data.Length );
            Buffer.BlockCopy( data, 0, request, 3, data.Length );
            return this.GetTransport().TransferBytes( request, responseLength );
        }
        public override bool SendBlock( byte[] data )
        {
            byte[] request = new byte[ 2 + data.Length ];
            request[ 0 ] = 0xDD; request[ 1 ] = (byte)(data.Length);
            Buffer.BlockCopy( data, 0, request, 2, data.Length );
            return this.GetTransport().VerifyAll( request );
        }
        public override bool ApplyConfig( Device.ResetMode mode )
        {
            byte[] request = { (byte)(0xD8), (byte)( mode ) };
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 );
        }
        public bool WriteChunk( ushort address, byte[] data, int offset, int count )
        {
            byte[] request = new byte[ 4 ];
            request[0] = 0xD9;
            request[1] = (byte)(address);
            request[2] = (byte)(address >> 8);
            request[3] = (byte)(count);
            return this.GetTransport().TransferBlock( request, data, offset, count );
        }
        public override byte[] ReadWordBlock( ushort address, int count )
        {
            // Counts are capped at 512 bytes without any error, so the caller receives a shorter
            // array than asked for.
            if ( count > 512 ) { count = 512; };	//Length must by <= 512
            byte[] result = new byte[count];
            int position = 0;
            // Four bytes are reserved for the request header. The address moves forward in step
            // with position; because it is a ushort it wraps at 0xFFFF.
            int chunk = this.GetTransport().IsEnabled() - 4;
            while ( count >= chunk )
            {
                if ( !this.WriteChunk( address, result, position, chunk ) )
                {
                    return null;
                }
                address += (ushort)(chunk);
                position += chunk;
                count -= chunk;
            }
            if ( count > 0 && !this.WriteChunk( address, result, position, count ) ) return null;
            return result;
        }
        public override bool SelectWord( ushort address )
        {
            byte[] request = new byte[ 3 ];
            request[ 0 ] = (byte)(0xDA); request[ 1 ] = (byte)(address); request[ 2 ] = (byte)(address >> 8);
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 );
        }
        public bool WriteChunkVerified( ushort address, byte[] data, int offset, int count )
        {
            byte[] request = new byte[ 4 + count ];
            request[0] = (byte)(0xDB);
            request[1] = (byte)(address);
            request[2] = (byte)(address >> 8);
            request[3] = (byte)(count);
            Buffer.BlockCopy(data, offset, request, 4, count);
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 );
        }
        public override bool WriteWordBlock( ushort address, byte[] data, int offset, int count )
        {
            if ( count > 512 ) { count = 512; };						//Length must by <= 512
            int chunk = this.GetTransport().IsEnabled() - 4;
            // This loop uses > where ReadWordBlock uses >=, so an exact multiple ends in a
            // full-size tail call; the bytes sent are the same either way.
            while ( count > chunk )
            {
                if ( !this.WriteChunkVerified( address, data, offset, chunk ) ) return false;
                else address += (ushort)(chunk);
                offset += chunk;
                count -= chunk;
            }
            if ( count > 0 && !this.WriteChunkVerified( address, data, offset, count ) )
            {
                return false;
            }
            return true;
        }
        public override uint ReadRegister( uint address )
        {
            byte[] request = { (byte)(0xDE), 0, 0, 0, 0 };
            BitConverter.GetBytes( address ).CopyTo( request, 1 );
            byte[] response = this.GetTransport().TransferBytes( request, 4 );
            if ( response == null ) return 0;
            else return BitConverter.ToUInt32( response, 0 );
        }
        public override void WriteRegister( uint address, uint value )
        {
            byte[] request = { (byte)(0xDF), 0, 0, 0, 0, 0, 0, 0, 0 };
            BitConverter.GetBytes( address ).CopyTo( request, 1 );
            BitConverter.GetBytes( value ).CopyTo( request, 5 );
            this.GetTransport().VerifyAll( request );
        }
        int QueryValue( byte option, uint value = 0 )
        {
            byte[] request = new byte[5];
            request[0] = (byte)( 0xE0 );                                               // [0]
            request[1] = (byte)( option );                                             // [1]
            request[2] = (byte)( value );                                              // [2]
            request[3] = (byte)( value >> 8 );                                         // [3]
            request[4] = (byte)( value >> 16 );                                        // [4]
            byte[] response = new byte[4];
            if ( this.GetTransport().TransferAll( request, response ) )
            {
                // The reply echoes the option byte and then a 24-bit little-endian value. An echo
                // that does not match, or the value 0xFFFFFF, gives -1, as does a transfer
                // failure.
                int result = response[1] | ( response[2] << 8 ) | ( response[3] << 16 );
                if ( response[0] == option && result != 0xFFFFFF ) return result;
                else return -1;
            }
            return -1;
        }
        public override int ResolveOffset( ChipConfig.ResponseStatus status, uint value = 0 )
        {
            return this.QueryValue( (byte)status, value );
        }
        public bool WriteSpan( Array data, int offset, int count )
        {
            byte[] request = new byte[ 2 + count ];
            request[0] = (byte)(0xE2);
            request[1] = (byte)(count);
            Buffer.BlockCopy( data, offset, request, 2, count );
            return this.GetTransport().VerifyAll( request );
        }
        public bool WriteSpanChunks( Array data, int offset, int count )
        {
            // Unlike the other chunked paths, these use GetChunkSize(). The raw read path reserves
            // no header bytes, because its header travels only in the request.
            int chunk = this.GetTransport().GetChunkSize() - 2;
            while ( count > chunk )
            {
                if ( !this.WriteSpan( data, offset, chunk ) )
                {
                    return false;
                }
                offset += chunk;
                count -= chunk;
            }
            if ( count > 0 && !this.WriteSpan( data, offset, count ) ) return false;
            else return true;
        }
        public bool WriteRaw( Array data, int offset, int count )
        {
            byte[] request = new byte[2];
            request[ 0 ] = (byte)(0xE1); request[ 1 ] = (byte)(count);
            return this.GetTransport().TransferBlock( request, data, offset, count );
        }
        public bool WriteRawChunks( Array data, int offset, int count )
        {
            int chunk = this.GetTransport().GetChunkSize();
            while ( count > chunk )
            {
                if ( !this.WriteRaw( data, offset, chunk ) )
                {
                    return false;
                }
                offset += chunk;
                count -= chunk;
            }
            if ( count > 0 && !this.WriteRaw( data, offset, count ) ) return false;
            else return true;
        }
        public override bool ReadArray( Array data, int offset, int count )
        {
            // A buffered channel does its own transfer; every other channel uses the chunked
            // 0xE1/0xE2 commands.
            if ( this.GetTransport() is BufferedChannel ) return ( this.GetTransport() as BufferedChannel ).ReadBuffered( data, offset, count );
            else return this.WriteRawChunks( data, offset, count );
        }
        public override bool WriteArray( Array data, int offset, int count )
        {
            if ( this.GetTransport() is BufferedChannel ) return ( this.GetTransport() as BufferedChannel ).WriteBuffered( data, offset, count );
            else return this.WriteSpanChunks( data, offset, count );
        }
        public override uint ReadMasked( uint address, uint mask = 0 )
        {
            byte[] request = new byte[6];
            request[ 0 ] = (byte)(0xE3);
            request[ 1 ] = (byte)( address );
            request[ 2 ] = (byte)( address >> 8 );
            request[ 3 ] = (byte)( address >> 16 );
            request[ 4 ] = (byte)( mask );
            request[ 5 ] = (byte)( mask >> 8 );
            if ( this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 ) ) return BitConverter.ToUInt16( this.ReadFrame( 2 ), 0 ); else return 0;
        }
        public override bool SetWordRange( uint address, ushort first, ushort second )
        {
            byte[] request = new byte[8];
            request[0] = 0xE7;
            Buffer.BlockCopy( BitConverter.GetBytes( address ), 0, request, 1, 3 );
            BitConverter.GetBytes( first ).CopyTo( request, 4 );
            BitConverter.GetBytes( second ).CopyTo( request, 6 );
            // Success requires the device to read back the second value.
            return this.GetTransport().VerifyAll( request ) && this.WaitUntilReady( 5000 ) && BitConverter.ToUInt16( this.ReadFrame( 2 ), 0 ) == second;
        }
        #region Method
        byte[] ReadFeatureReport( out byte remaining, byte requested )
        {
            Device.ReportType reportType;
            byte size;
            // A short request fits in a standard report. Otherwise an extended report is used,
            // with the large payload size.
            if ( 1 + requested <= this.GetTransport().GetMaxPayload() )
            {
                reportType = Device.ReportType.Standard;
                size = this.GetTransport().GetMaxPayload();
            }
            else
            {
                reportType = Device.ReportType.Extended;
                size = this.GetTransport().GetLargePayload();
            }
            byte[] report = new byte[ 1 + size ];

            // The transport is cast to HidTransport without a check; a null result here throws
            // NullReferenceException. Only ReadTextChunk checks the type first.
            if ( !(this.GetTransport() as Device.HidTransport).GetFeatureReport( (byte)(reportType), report ) )
            {
                int error = Marshal.GetLastWin32Error();
                throw new Exception( string.Format( "Device GetFeatureReport error code: {0}", error ) );
            }
            // report[0] holds the report id and report[1] holds the byte count the device has
            // available. remaining is what did not fit in this report.
            int available = report[1];
            int count = Math.Min( available, (int)( size - 1 ) );
            byte[] result = new byte[count];
            Buffer.BlockCopy( report, 2, result, 0, count );
            remaining = (byte)(available - count);
            return result;
        }
        byte[] ReadBridgeMessage( out byte remaining, byte requested )
        {
            byte size;
            if ( 1 + requested <= this.GetTransport().GetMaxPayload() ) size = this.GetTransport().GetMaxPayload(); else size = this.GetTransport().GetLargePayload();
            byte[] response = new byte[ (int)( size ) ];
            byte[] request = { (byte)(CommandCode.I2cRead), (byte)( response.Length ) };
            if (!this.GetTransport().TransferAll( request, response ) ) throw new Exception( "Device I2C message read error." );
            // Bridge replies have no report-id byte, so the byte count is at index 0.
            int available = (int)(response[0]);
            int count = Math.Min( available, response.Length - 1 );
            byte[] result = new byte[count];
            Buffer.BlockCopy( response, 1, result, 0, count );
            remaining = (byte)( available - count );
            return result;
        }
        string ReadTextChunk( out byte remaining, byte requested )
        {
            byte[] data = null;
            // Other transports return an empty string and set remaining to 0.
            if ( this.GetTransport() is Device.HidTransport ) data = this.ReadFeatureReport( out remaining, requested );
            else if ( this.GetTransport() is ReportDevice ) data = this.ReadBridgeMessage( out remaining, requested );
            else remaining = 0;
            if ( data != null && data.Length > 0 ) return Encoding.ASCII.GetString( data ).Replace( "\n", Environment.NewLine ); else return string.Empty;
        }
        string ReadText( ref byte pendingCount )
        {
            byte remaining = pendingCount;
            string text = string.Empty;
            // At most four chunks are read. The loop stops once the amount left fits within one
            // payload.
            for ( int attempt = 3; attempt >= 0; --attempt )
            {
                text += this.ReadTextChunk( out remaining, remaining );
                // The remaining count is still passed on as the next request size after the loop
                // ends, through pendingCount.
                if ( remaining < this.GetTransport().GetMaxPayload() ) break;
            }
            pendingCount = remaining;
            return text;
        }
        #endregion

        /// <summary>
        /// Carries the count of unread bytes from one text or report read to the next, so calls
        /// depend on the order they are made in.
        /// </summary>
        byte pending;
        public override string GetVersionText() { return this.ReadText( ref pending ); }
        public override void Reset() { throw new NotSupportedException(); }
        public override byte[] ReadAll() { return this.ReadFeatureReport( out pending, pending ); }
        public override bool IsOpen() { return false; }
        public override bool IsPaused() { throw new NotSupportedException(); }
        public override bool IsCalibrated() { return false; }
        public override bool SetChannel( byte channel ) { throw new NotSupportedException(); }
        public override byte[] ReadChannel( byte channel ) { throw new NotSupportedException(); }
        public override bool TryReadStatus( out bool ready, out byte status ) { throw new NotSupportedException(); }
        public override bool SetEnable( bool enable, byte value ) { throw new NotSupportedException(); }
        public override bool SetRange( byte channel, ushort low, ushort high ) { throw new NotSupportedException(); }
        public override bool ApplyRange( byte channel, ushort low, ushort high ) { throw new NotSupportedException(); }
        public override bool SetLimit( ushort limit ) { throw new NotSupportedException(); }
        public override bool SetThreshold( ushort threshold ) { throw new NotSupportedException(); }
        public override bool SetWindow( ushort start, ushort end ) { throw new NotSupportedException(); }
        public override bool ApplyProfile( ChipConfig.EqualizerRecord profile ) { throw new NotSupportedException(); }
        public override bool SetLevel( byte level ) { throw new NotSupportedException(); }
        public override byte[] ReadSegment( out bool last, int index ) { throw new NotSupportedException(); }
        public override bool LoadInto( ChipConfig.FilterMode mode, Array data ) { throw new NotSupportedException(); }
        public override void ReadVersion( out byte major, out byte minor, out ChipConfig.FirmwareInfo info ) { throw new NotSupportedException(); }
        public override bool SeekTo( int position ) { throw new NotSupportedException(); }
        public override byte[] ReadSequence( int count ) { throw new NotSupportedException(); }
        public override bool Begin( byte first = (byte)16, byte second = (byte)16 ) { throw new NotSupportedException(); }
        public override bool WaitMicroseconds( int microseconds ) { throw new NotSupportedException(); }
        public override bool Compare( int first, int second, int third ) { throw new NotSupportedException(); }
        public override bool IsDone() { throw new NotSupportedException(); }

        public enum CommandCode : byte
        {
            /// <summary>
            /// Values are implicit and follow on from 0xC0, so inserting or reordering members
            /// changes every opcode sent after that point.
            /// </summary>
            ConfigWord = (byte)( 0xC0 ),
            ReadWords,
            ReadHalfWords,
            ReadBytes,
            WriteWords,
            WriteHalfWords,
            WriteBytes,
            ReadBuffer,
            ReadRegion,
            ReadRegionAlt,
            ChannelRoute,
            ExchangeWord,
            Window,
            Range,
            Calibrate,
            StatusWord,
            SetAddress,
            ReadRegisters,
            LimitPair,
            WriteChunk,
            SetCode,
            ExchangeRegister,
            ReadCounter,
            FlagValue,
            SendCommand,
            ChunkHeader,
            SetPointer,
            VerifiedChunk,
            ExchangeBuffer,
            WriteBuffer,
            ReadWord,
            WriteWordPair,
            RegisterInt,
            RawWrite,
            SpanWrite,
            ReadRegisterWord,
            I2cRead,
            SetOffset,
            RouteMode,
            WriteChecked
        }
    }
}
