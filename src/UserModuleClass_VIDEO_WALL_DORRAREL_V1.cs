/*
 * Turns control-system signals into ASCII text commands for a video wall controller and writes
 * them to TO_DEVICE, each ending in CR LF. Digital pushes send commands for the whole wall, analog
 * changes send preset commands, and a name change sends a rename. Each of these reads the wall
 * number from the VW_HANDLER parameter at the moment it sends. Text arriving on FROM_DEVICE is
 * split into CR LF lines, which are printed only in debug mode and then dropped.
 * LogosSplusInitialize must run first, because it creates every signal field, registers it under
 * its index and attaches the handlers; FunctionMain only waits for that to finish.
 */
namespace UserModule_VIDEO_WALL_DORRAREL_V1
{
    using System;
    using System.Collections.Generic;
    using Crestron.Logos.SplusLibrary;
    using Crestron.Logos.SplusObjects;
    using Crestron.SimplSharp;
    using Crestron.SimplSharp.CrestronSockets;

    public class UserModuleClass_VIDEO_WALL_DORRAREL_V1 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Digital inputs use indices 0 to 4. Analog, string and buffer inputs share one index
        /// range, 0 to 4, so FROM_DEVICE at 4 follows VIDEO_WALL_NAME at 3. Each index must match
        /// the key that LogosSplusInitialize uses when it adds the signal to its list.
        /// </summary>
        private const uint GET_VIDEO_WALL_STATUS__DigitalInput__ = 0;
        private const uint CREATE_VIDEO_WALL__DigitalInput__ = 1;
        private const uint DELETE_VIDEO_WALL__DigitalInput__ = 2;
        private const uint ACTIVATE_VIDEO_WALL__DigitalInput__ = 3;
        private const uint DEACTIVATE_VIDEO_WALL__DigitalInput__ = 4;
        private const uint DELETE_VIDEOWALL_PRESET__AnalogSerialInput__ = 0;
        private const uint ADD_VIDEOWALL_PRESET__AnalogSerialInput__ = 1;
        private const uint APPLY_VIDEOWALL_PRESET__AnalogSerialInput__ = 2;
        private const uint VIDEO_WALL_NAME__AnalogSerialInput__ = 3;
        private const uint FROM_DEVICE__AnalogSerialInput__ = 4;
        private const uint TO_DEVICE__AnalogSerialOutput__ = 0;
        /// <summary>
        /// Parameters are numbered apart from the inputs, starting at 10; these keys go into
        /// m_ParameterList.
        /// </summary>
        private const uint DEBUGMODE__Parameter__ = 10;
        private const uint VW_HANDLER__Parameter__ = 11;
        private const uint VW_ROW__Parameter__ = 12;
        private const uint VW_COLUMN__Parameter__ = 13;
        
        private DigitalInput GET_VIDEO_WALL_STATUS;
        private DigitalInput CREATE_VIDEO_WALL;
        private DigitalInput DELETE_VIDEO_WALL;
        private DigitalInput ACTIVATE_VIDEO_WALL;
        private DigitalInput DEACTIVATE_VIDEO_WALL;
        private AnalogInput DELETE_VIDEOWALL_PRESET;
        private AnalogInput ADD_VIDEOWALL_PRESET;
        private AnalogInput APPLY_VIDEOWALL_PRESET;
        private StringInput VIDEO_WALL_NAME;
        private BufferInput FROM_DEVICE;
        private StringOutput TO_DEVICE;
        private UShortParameter DEBUGMODE;
        private UShortParameter VW_HANDLER;
        private UShortParameter VW_ROW;
        private UShortParameter VW_COLUMN;
        private SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Formats the wall number as decimal text, read fresh on each call so every command uses
        /// the current parameter value; with VW_HANDLER = 2 it returns "2".
        /// </summary>
        private string WallNumber()
        {
            return Functions.ItoA( VW_HANDLER.Value );
        }
        
        /// <summary>
        /// Each handler follows the same pattern: it starts an execution context from the event
        /// args and sends one or more lines. Any exception goes to ObjectCatchHandler, and
        /// ObjectFinallyHandler(args) runs on every path. With VW_HANDLER = 2 this handler sends "R
        /// WALL 2 STATUS\r\n".
        /// </summary>
        private object GET_VIDEO_WALL_STATUS_OnPush_0( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 131;
                TO_DEVICE.UpdateValue( "R WALL " + WallNumber() + " STATUS" + "\r\n" );
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Sends two lines in order, first creating the wall and then setting its size, with
        /// columns before rows. For VW_HANDLER = 2, VW_COLUMN = 3 and VW_ROW = 2 it sends "CRE WALL
        /// 2\r\n", pauses, then sends "S WALL 2 C 3 R 2\r\n".
        /// </summary>
        private object CREATE_VIDEO_WALL_OnPush_1( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 135;
                TO_DEVICE.UpdateValue( "CRE WALL " + WallNumber() + "\r\n" );
                context.SourceCodeLine = 136;
                // Places a pause between the create line and the size line, so the two are not
                // written to TO_DEVICE back to back.
                Functions.Delay( 10 );
                context.SourceCodeLine = 137;
                TO_DEVICE.UpdateValue( "S WALL " + WallNumber() + " C " + Functions.ItoA( VW_COLUMN.Value ) + " R " + Functions.ItoA( VW_ROW.Value ) + "\r\n" );
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Runs on every change of the name input. The input holds at most 16 characters, so longer
        /// names never reach this handler whole.
        /// </summary>
        private object VIDEO_WALL_NAME_OnChange_2( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 141;
                // An empty value is skipped, so clearing the name input sends nothing to the
                // device.
                if ( Functions.Length( VIDEO_WALL_NAME ) > 0 )
                {
                    context.SourceCodeLine = 143;
                    // With wall 2 and name "LOBBY" this sends "S WALL 2 NAME LOBBY\r\n"; the name
                    // text is inserted unchanged, with no quoting or escaping.
                    TO_DEVICE.UpdateValue( "S WALL " + WallNumber() + " NAME " + VIDEO_WALL_NAME + "\r\n" );
                }
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Sends the apply command for the configured wall, "S WALL 2 APPLY\r\n" when VW_HANDLER =
        /// 2.
        /// </summary>
        private object ACTIVATE_VIDEO_WALL_OnPush_3( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 149;
                TO_DEVICE.UpdateValue( "S WALL " + WallNumber() + " APPLY" + "\r\n" );
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Sends "S WALL n DEACT\r\n" for the configured wall n; it shares only the wall number
        /// with the other commands and keeps no state.
        /// </summary>
        private object DEACTIVATE_VIDEO_WALL_OnPush_4( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 153;
                TO_DEVICE.UpdateValue( "S WALL " + WallNumber() + " DEACT" + "\r\n" );
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Sends "DEL WALL n\r\n". Nothing here tracks whether the wall was created, so the line
        /// goes out on every push.
        /// </summary>
        private object DELETE_VIDEO_WALL_OnPush_5( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 157;
                TO_DEVICE.UpdateValue( "DEL WALL " + WallNumber() + "\r\n" );
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Accepts preset numbers 1 to 10 inclusive: 0 returns false, 10 returns true and 11
        /// returns false. All three preset handlers use it, so setting an input to 0 acts as a
        /// no-op reset.
        /// </summary>
        private static bool IsValidPreset( ushort preset )
        {
            return preset > 0 && preset < 11;
        }
        
        /// <summary>
        /// Sends the apply line only for valid presets. Unlike the add and delete lines, it has no
        /// WALL part, so VW_HANDLER does not affect it; value 4 sends "S PRESET 4 APPLY\r\n".
        /// </summary>
        private object APPLY_VIDEOWALL_PRESET_OnChange_6( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 161;
                if ( IsValidPreset( APPLY_VIDEOWALL_PRESET.UshortValue ) )
                {
                    context.SourceCodeLine = 163;
                    TO_DEVICE.UpdateValue( "S PRESET " + Functions.ItoA( APPLY_VIDEOWALL_PRESET.UshortValue ) + " APPLY" + "\r\n" );
                }
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Ties the preset to the configured wall. Value 4 with VW_HANDLER = 2 sends "ADD PRESET 4
        /// WALL 2\r\n"; values outside 1 to 10 send nothing.
        /// </summary>
        private object ADD_VIDEOWALL_PRESET_OnChange_7( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 169;
                if ( IsValidPreset( ADD_VIDEOWALL_PRESET.UshortValue ) )
                {
                    context.SourceCodeLine = 171;
                    TO_DEVICE.UpdateValue( "ADD PRESET " + Functions.ItoA( ADD_VIDEOWALL_PRESET.UshortValue ) + " WALL " + WallNumber() + "\r\n" );
                }
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Mirrors the add handler using the DEL keyword. Value 4 with wall 2 sends "DEL PRESET 4
        /// WALL 2\r\n".
        /// </summary>
        private object DELETE_VIDEOWALL_PRESET_OnChange_8( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                context.SourceCodeLine = 176;
                if ( IsValidPreset( DELETE_VIDEOWALL_PRESET.UshortValue ) )
                {
                    context.SourceCodeLine = 178;
                    TO_DEVICE.UpdateValue( "DEL PRESET " + Functions.ItoA( DELETE_VIDEOWALL_PRESET.UshortValue ) + " WALL " + WallNumber() + "\r\n" );
                }
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Drains every complete CR LF line from the input buffer, printing each one when debug
        /// mode is on. It then empties whatever is left. For a buffer "OK\r\nPAR", Find returns 3,
        /// str gets "OK\r\n" and the buffer becomes "PAR". The next Find returns 0, which ends the
        /// loop, and "PAR" is then cleared, so only lines that are complete within one change event
        /// are printed.
        /// </summary>
        private object FROM_DEVICE_OnChange_9( object __EventInfo__ )
        {
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext context = SplusThreadStartCode( args );
                // Holds one line at a time, up to 256 ASCII characters, which is well under the
                // 4096-character buffer it reads from.
                CrestronString str = new CrestronString( CrestronStringEncoding.eEncodingASCII, 256, this );
                ushort idx = 0;
                
                context.SourceCodeLine = 186;
                // Find gives the 1-based position of the CR and 0 when no CR LF is present; the
                // loop relies on 0 meaning "no complete line". The buffer holds at most 4096
                // characters, so the position fits in a ushort.
                idx = (ushort)Functions.Find( "\r\n", FROM_DEVICE );
                while ( idx > 0 )
                {
                    context.SourceCodeLine = 188;
                    // Remove takes everything up to and including the CR LF at idx, so str holds
                    // the terminator too and the buffer shrinks by idx + 1 characters each pass, which
                    // guarantees the loop ends.
                    str.UpdateValue( Functions.Remove( "\r\n", FROM_DEVICE, idx ) );
                    context.SourceCodeLine = 190;
                    // Any nonzero DEBUGMODE value turns printing on; with 0, lines are still
                    // removed but nothing is shown.
                    if ( Functions.TestForTrue( DEBUGMODE.Value ) )
                    {
                        Print( "[From_Device]str = {0}\r\n", str );
                    }
                    context.SourceCodeLine = 191;
                    // Empties str before the next pass, so no text from the previous line carries
                    // over.
                    Functions.ClearBuffer( str );
                    context.SourceCodeLine = 192;
                    idx = (ushort)Functions.Find( "\r\n", FROM_DEVICE );
                }
                context.SourceCodeLine = 196;
                // Trailing text without a CR LF is thrown away instead of kept for the next event.
                if ( Functions.Length( FROM_DEVICE ) > 0 )
                {
                    context.SourceCodeLine = 198;
                    Functions.ClearBuffer( FROM_DEVICE );
                }
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler( args ); }
            return this;
        }
        
        /// <summary>
        /// Does no work of its own beyond waiting for initialization; all behaviour is driven by
        /// the handlers attached in LogosSplusInitialize.
        /// </summary>
        public override object FunctionMain( object __obj__ )
        {
            try
            {
                SplusExecutionContext context = SplusFunctionMainStartCode();
                context.SourceCodeLine = 205;
                WaitForInitializationComplete();
            }
            catch( Exception e ) { ObjectCatchHandler( e ); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
        }
        
        /// <summary>
        /// Creates each signal, registers it under its index constant, and then attaches handlers.
        /// The handlers dereference these fields, so this setup must finish before any event is
        /// delivered.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            InitialParametersClass.ResolveHostName = new SocketInfo( 1, this ).ResolveHostName;
            _SplusNVRAM = new SplusNVRAM( this );
            
            GET_VIDEO_WALL_STATUS = new DigitalInput( GET_VIDEO_WALL_STATUS__DigitalInput__, this );
            m_DigitalInputList.Add( GET_VIDEO_WALL_STATUS__DigitalInput__, GET_VIDEO_WALL_STATUS );
            
            CREATE_VIDEO_WALL = new DigitalInput( CREATE_VIDEO_WALL__DigitalInput__, this );
            m_DigitalInputList.Add( CREATE_VIDEO_WALL__DigitalInput__, CREATE_VIDEO_WALL );
            
            DELETE_VIDEO_WALL = new DigitalInput( DELETE_VIDEO_WALL__DigitalInput__, this );
            m_DigitalInputList.Add( DELETE_VIDEO_WALL__DigitalInput__, DELETE_VIDEO_WALL );
            
            ACTIVATE_VIDEO_WALL = new DigitalInput( ACTIVATE_VIDEO_WALL__DigitalInput__, this );
            m_DigitalInputList.Add( ACTIVATE_VIDEO_WALL__DigitalInput__, ACTIVATE_VIDEO_WALL );
            
            DEACTIVATE_VIDEO_WALL = new DigitalInput( DEACTIVATE_VIDEO_WALL__DigitalInput__, this );
            m_DigitalInputList.Add( DEACTIVATE_VIDEO_WALL__DigitalInput__, DEACTIVATE_VIDEO_WALL );
            
            DELETE_VIDEOWALL_PRESET = new AnalogInput( DELETE_VIDEOWALL_PRESET__AnalogSerialInput__, this );
            m_AnalogInputList.Add( DELETE_VIDEOWALL_PRESET__AnalogSerialInput__, DELETE_VIDEOWALL_PRESET );
            
            ADD_VIDEOWALL_PRESET = new AnalogInput( ADD_VIDEOWALL_PRESET__AnalogSerialInput__, this );
            m_AnalogInputList.Add( ADD_VIDEOWALL_PRESET__AnalogSerialInput__, ADD_VIDEOWALL_PRESET );
            
            APPLY_VIDEOWALL_PRESET = new AnalogInput( APPLY_VIDEOWALL_PRESET__AnalogSerialInput__, this );
            m_AnalogInputList.Add( APPLY_VIDEOWALL_PRESET__AnalogSerialInput__, APPLY_VIDEOWALL_PRESET );
            
            // The 16 here caps the length of the name string the handler receives.
            VIDEO_WALL_NAME = new StringInput( VIDEO_WALL_NAME__AnalogSerialInput__, 16, this );
            m_StringInputList.Add( VIDEO_WALL_NAME__AnalogSerialInput__, VIDEO_WALL_NAME );
            
            TO_DEVICE = new StringOutput( TO_DEVICE__AnalogSerialOutput__, this );
            m_StringOutputList.Add( TO_DEVICE__AnalogSerialOutput__, TO_DEVICE );
            
            // The 4096 is the capacity of the incoming buffer that FROM_DEVICE_OnChange_9 drains;
            // it is registered in the string input list under the shared analog and serial index
            // 4.
            FROM_DEVICE = new BufferInput( FROM_DEVICE__AnalogSerialInput__, 4096, this );
            m_StringInputList.Add( FROM_DEVICE__AnalogSerialInput__, FROM_DEVICE );
            
            DEBUGMODE = new UShortParameter( DEBUGMODE__Parameter__, this );
            m_ParameterList.Add( DEBUGMODE__Parameter__, DEBUGMODE );
            
            VW_HANDLER = new UShortParameter( VW_HANDLER__Parameter__, this );
            m_ParameterList.Add( VW_HANDLER__Parameter__, VW_HANDLER );
            
            VW_ROW = new UShortParameter( VW_ROW__Parameter__, this );
            m_ParameterList.Add( VW_ROW__Parameter__, VW_ROW );
            
            VW_COLUMN = new UShortParameter( VW_COLUMN__Parameter__, this );
            m_ParameterList.Add( VW_COLUMN__Parameter__, VW_COLUMN );
            
            // Digital inputs react only to pushes, analog inputs to any value change, and string
            // inputs to serial changes. The FROM_DEVICE wrapper alone is built with true, unlike
            // every other handler.
            GET_VIDEO_WALL_STATUS.OnDigitalPush.Add( new InputChangeHandlerWrapper( GET_VIDEO_WALL_STATUS_OnPush_0, false ) );
            CREATE_VIDEO_WALL.OnDigitalPush.Add( new InputChangeHandlerWrapper( CREATE_VIDEO_WALL_OnPush_1, false ) );
            VIDEO_WALL_NAME.OnSerialChange.Add( new InputChangeHandlerWrapper( VIDEO_WALL_NAME_OnChange_2, false ) );
            ACTIVATE_VIDEO_WALL.OnDigitalPush.Add( new InputChangeHandlerWrapper( ACTIVATE_VIDEO_WALL_OnPush_3, false ) );
            DEACTIVATE_VIDEO_WALL.OnDigitalPush.Add( new InputChangeHandlerWrapper( DEACTIVATE_VIDEO_WALL_OnPush_4, false ) );
            DELETE_VIDEO_WALL.OnDigitalPush.Add( new InputChangeHandlerWrapper( DELETE_VIDEO_WALL_OnPush_5, false ) );
            APPLY_VIDEOWALL_PRESET.OnAnalogChange.Add( new InputChangeHandlerWrapper( APPLY_VIDEOWALL_PRESET_OnChange_6, false ) );
            ADD_VIDEOWALL_PRESET.OnAnalogChange.Add( new InputChangeHandlerWrapper( ADD_VIDEOWALL_PRESET_OnChange_7, false ) );
            DELETE_VIDEOWALL_PRESET.OnAnalogChange.Add( new InputChangeHandlerWrapper( DELETE_VIDEOWALL_PRESET_OnChange_8, false ) );
            FROM_DEVICE.OnSerialChange.Add( new InputChangeHandlerWrapper( FROM_DEVICE_OnChange_9, true ) );
            
            // The NVRAM structure declares no fields, so nothing here is kept in non-volatile
            // memory.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
        }
        
        public override void LogosSimplSharpInitialize()
        {
        }
        
        /// <summary>
        /// Passes the instance name, reference ID and string encoding straight to the base class;
        /// all signal setup happens later in LogosSplusInitialize.
        /// </summary>
        public UserModuleClass_VIDEO_WALL_DORRAREL_V1( string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM(SplusObject __caller__) : base(__caller__){}
            
            
        }
        
        
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait report success as 1 and failure as 0 instead of
        /// a bool.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() : base() {}
            public new void Close() { base.Close(); }
            public new int Reset() { return base.Reset() ? 1 : 0; }
            public new int Set() { return base.Set() ? 1 : 0; }
            public new int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Wraps CMutex the same way, with WaitForMutex returning 1 when it succeeds and 0 when it
        /// does not.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() : base() {}
            public new void Close() { base.Close(); }
            public new void ReleaseMutex() { base.ReleaseMutex(); }
            public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        /// <summary>
        /// Returns 1 for a null reference and 0 otherwise, giving an integer instead of a bool.
        /// </summary>
        public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
    }
}
