/*
 * Drives the module through Program.Start, just as the example host does, and checks the exact
 * texts that reach TO_DEVICE. Join numbers follow the name arrays in Program, so digital join 0 is
 * the status request, and serial join 3 is the wall name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UserModule_VIDEO_WALL_DORRAREL_V1;
using VideoWall.Example;
using Xunit;

// The reply tests read standard output, so no two tests may run at once.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace VideoWall.Tests
{
    public class VideoWallTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so this list starts empty every time.
        /// It is shared by every module a test starts.
        /// </summary>
        private readonly List<string> sent = new List<string>();

        /// <summary>
        /// Starts the module as the example host does and collects every TO_DEVICE text in sent.
        /// </summary>
        private UserModuleClass_VIDEO_WALL_DORRAREL_V1 Start( ushort debugMode, ushort handler, ushort row = 0, ushort column = 0 )
        {
            // The parameters go in the order Program.Start stores them: debug mode, handler, row,
            // then column.
            return Program.Start( new[] { debugMode, handler, row, column }, sent.Add );
        }

        [Fact]
        public void StatusRequestNamesTheHandler()
        {
            Start( 0, 7 ).m_DigitalInputList[0].Push();
            Assert.Equal( new[] { "R WALL 7 STATUS\r\n" }, sent );
        }

        [Fact]
        public void CreateSendsTheWallThenItsSizeAfterAPause()
        {
            var module = Start( 0, 5, 3, 2 );
            var watch = Stopwatch.StartNew();
            module.m_DigitalInputList[1].Push();
            Assert.True( watch.ElapsedMilliseconds >= 100 );
            // With row 3 and column 2, the size text puts the column first: "C 2 R 3".
            Assert.Equal( new[] { "CRE WALL 5\r\n", "S WALL 5 C 2 R 3\r\n" }, sent );
        }

        [Fact]
        public void ActivateDeactivateAndDeleteWall()
        {
            var module = Start( 0, 5 );
            module.m_DigitalInputList[3].Push();
            module.m_DigitalInputList[4].Push();
            module.m_DigitalInputList[2].Push();
            Assert.Equal( new[] { "S WALL 5 APPLY\r\n", "S WALL 5 DEACT\r\n", "DEL WALL 5\r\n" }, sent );
        }

        [Fact]
        public void NameSkipsEmptyAndIsCutToSixteen()
        {
            var name = Start( 0, 5 ).m_StringInputList[3];
            name.Receive( "Lobby" );
            // The empty name sends nothing, and the 20-letter name goes out as its first 16
            // letters.
            name.Receive( "" );
            name.Receive( "ABCDEFGHIJKLMNOPQRST" );
            Assert.Equal( new[] { "S WALL 5 NAME Lobby\r\n", "S WALL 5 NAME ABCDEFGHIJKLMNOP\r\n" }, sent );
        }

        [Fact]
        public void PresetsOneToTenAreSentOncePerChange()
        {
            // This first module, on handler 2, writes into the same list, so its ADD line is
            // expected first.
            Start( 0, 2 ).m_AnalogInputList[1].UshortValue = 4;
            var module = Start( 0, 5 );
            module.m_AnalogInputList[2].UshortValue = 3;
            // Setting the same value again runs no handlers, because AnalogInput fires only on a
            // change.
            module.m_AnalogInputList[2].UshortValue = 3;
            module.m_AnalogInputList[0].UshortValue = 10;
            // The value 11 and the reset to 0 both lie outside 1 to 10, so neither sends anything.
            module.m_AnalogInputList[0].UshortValue = 11;
            module.m_AnalogInputList[0].UshortValue = 0;
            Assert.Equal( new[] { "ADD PRESET 4 WALL 2\r\n", "S PRESET 3 APPLY\r\n", "DEL PRESET 10 WALL 5\r\n" }, sent );
        }

        [Theory]
        [InlineData( 1, "[From_Device]str = OK 1\r\n\r\n[From_Device]str = OK 2\r\n\r\n" )]
        [InlineData( 0, "" )]
        public void RepliesArePrintedInDebugModeAndTheBufferIsEmptied( ushort debugMode, string printed )
        {
            var fromDevice = Start( debugMode, 5 ).m_StringInputList[4];
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // Print writes to Console.Out, so swapping the writer captures it. The finally
            // restores it for later tests.
            Console.SetOut( output );
            try
            {
                // Two complete lines get printed. The unterminated "PART" is not printed, yet the
                // buffer is still expected to end up empty.
                fromDevice.Receive( "OK 1\r\nOK 2\r\nPART" );
            }
            finally
            {
                Console.SetOut( console );
            }
            Assert.Equal( printed, output.ToString() );
            Assert.Equal( "", fromDevice.ToString() );
            Assert.Empty( sent );
        }

        [Fact]
        public void WrappersGiveOneOrZero()
        {
            var module = Start( 0, 5 );
            var wallEvent = new UserModuleClass_VIDEO_WALL_DORRAREL_V1.__CEvent__();
            Assert.Equal( 0, wallEvent.Wait( 0 ) );
            Assert.Equal( 1, wallEvent.Set() );
            Assert.Equal( 1, wallEvent.Wait( 0 ) );
            Assert.Equal( 1, wallEvent.Reset() );
            Assert.Equal( 0, wallEvent.Wait( 0 ) );
            wallEvent.Close();
            var mutex = new UserModuleClass_VIDEO_WALL_DORRAREL_V1.__CMutex__();
            Assert.Equal( 1, mutex.WaitForMutex() );
            mutex.ReleaseMutex();
            mutex.Close();
            // IsNull gives 1 for null and 0 for any object.
            Assert.Equal( 1, module.IsNull( null ) );
            Assert.Equal( 0, module.IsNull( module ) );
        }
    }
}
