using System;
using System.Text.RegularExpressions;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using UserModule_VIDEO_WALL_DORRAREL_V1;

namespace VideoWall.Example
{
    /// <summary>
    /// Does the host's part: starts the module with DEBUGMODE, VW_HANDLER, VW_ROW and VW_COLUMN from
    /// the command line, prints each TO_DEVICE text and reads one signal event a line from standard
    /// input.
    /// </summary>
    public static class Program
    {
        // Each input's name stands at its join number.
        private static readonly string[] DigitalInputs = { "GET_VIDEO_WALL_STATUS", "CREATE_VIDEO_WALL", "DELETE_VIDEO_WALL", "ACTIVATE_VIDEO_WALL", "DEACTIVATE_VIDEO_WALL" };
        private static readonly string[] AnalogSerialInputs = { "DELETE_VIDEOWALL_PRESET", "ADD_VIDEOWALL_PRESET", "APPLY_VIDEOWALL_PRESET", "VIDEO_WALL_NAME", "FROM_DEVICE" };

        /// <summary>
        /// Starts the module as the control system does, with its four parameters in order, handing
        /// each TO_DEVICE text to toDevice.
        /// </summary>
        public static UserModuleClass_VIDEO_WALL_DORRAREL_V1 Start( ushort[] parameters, Action<string> toDevice )
        {
            var module = new UserModuleClass_VIDEO_WALL_DORRAREL_V1( "VIDEO_WALL", "1", CrestronStringEncoding.eEncodingASCII );
            module.LogosSplusInitialize();
            for ( uint i = 0; i < 4; i++ )
            {
                module.m_ParameterList[10 + i].Value = parameters[i];
            }
            module.m_StringOutputList[0].Listener = toDevice;
            module.LogosSimplSharpInitialize();
            module.FunctionMain( null );
            return module;
        }

        public static void Main( string[] args )
        {
            var module = Start( Array.ConvertAll( args, ushort.Parse ), text => Console.Write( "TO_DEVICE: " + text ) );
            string line;
            while ( ( line = Console.ReadLine() ) != null )
            {
                string[] parts = line.Split( ' ', 2 );
                string value = parts.Length > 1 ? parts[1] : "";
                uint join = (uint)Array.IndexOf( AnalogSerialInputs, parts[0] );
                if ( module.m_DigitalInputList.TryGetValue( (uint)Array.IndexOf( DigitalInputs, parts[0] ), out DigitalInput digital ) )
                {
                    digital.Push();
                }
                else if ( module.m_AnalogInputList.TryGetValue( join, out AnalogInput analog ) )
                {
                    analog.UshortValue = ushort.Parse( value );
                }
                else if ( module.m_StringInputList.TryGetValue( join, out StringInput serial ) )
                {
                    serial.Receive( Regex.Unescape( value ) );
                }
                else
                {
                    Console.WriteLine( "Unknown input: " + parts[0] );
                }
            }
        }
    }
}
