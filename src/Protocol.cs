/*
 * Drives the serial protocol with the timer through one shared instance. Start opens the port,
 * repeats a 5-baud address until a two-byte key appears in the reply, then probes block 100. For
 * device type 11 it reads all ten data blocks and launches a background worker. The worker runs a
 * small state machine (IDLE, HEARTBEAT, AUTO). UI calls ask for a new state by setting go-to flags
 * under a write lock, and the worker clears each flag once it has reached that state. GetDataBlock
 * and SetDataBlock look up a command byte and length in BlockList, exchange checksummed frames,
 * and copy the data into or out of the ComBlock objects.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;		//BackGroundWorker
using System.ComponentModel;

namespace testcynotix1
{
    /// <summary>
    /// Only one instance exists, reached through Instance, so every caller shares the same port,
    /// worker, lists and block objects.
    /// </summary>
    public sealed class Protocol
    {
        #region constants fields
        /// <summary>
        /// Byte codes of the serial protocol, cast to byte whenever they are sent or compared; the
        /// per-block command bytes come from BlockList instead.
        /// </summary>
        public enum COMMANDS
        {
            SENDING_DATA_TO_THE_PC = 0x13,   //Device sends data to the PC
            READY_TO_RECEIVE_DATA = 0x10,    //PC says to the timer: ONLY for acknowledgements
            SENDING_DATA_TO_TIMER = 0x11,    //PC sends data to the device

            PC_STILL_PRESENT = 0xF5,         //PC is still present -> Heartbeat
            TIMER_STILL_PRESENT = 0xF6,      //Timer has received the heartbeat from PC

            WRITE_TO_EEPROM = 0xE1,          //Write all data to the EEPROM
            DATA_WRITTEN_TO_EEPROM = 0xE3,   //Data is written to the EEPROM

            DATA_RECEIVED_CORRECTLY = 0x12,
            DATA_RECEIVED_CORRECTLY1 = 0x00
        };


        /// <summary>
        /// Serves both as the failure threshold (more than 10 consecutive failures raise
        /// CommunicationFailed) and as the 10 ms sleep step and countdown decrement used throughout
        /// the worker and before each frame.
        /// </summary>
        private const int MAXHEARTBEAT_FAILURE = 10;
        /// <summary>
        /// Default countdown in ms between heartbeats and between auto-update cycles; also the
        /// timeout for the sync read and for the write acknowledgement in SendDataToTimer.
        /// </summary>
        private const int AUTODELAY = 400;

        #endregion constants/fields

        #region Properties/Events
        //Singleton instance:
        private static volatile Protocol instance = null;

        /// <summary>
        /// Lock object used only for the second check when the singleton is first created.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// Taken for writing by HaltCommunication, ResumeCommunication and StartAutoUpdate so that
        /// the three go-to flags are changed together; the worker reads the flags without taking
        /// it.
        /// </summary>
        private static ReaderWriterLockSlim rw = new ReaderWriterLockSlim();

        private AuthorizationSetting Settings;		//Obtain Singleton Instance of Authorization Setting

        /// <summary>
        /// Double-checked creation: if two threads both see null, only the one that enters the lock
        /// first constructs, and the other finds the volatile field already set on its second
        /// check.
        /// </summary>
        public static Protocol Instance
        { get
            {
                if (instance == null)
                { lock (syncRoot)
                    { if(instance == null)
                        instance = new Protocol();
                    }
                }
                return instance;
            }
        }


        public delegate void DataUpdateHandler();
        /// <summary>
        /// OnChange invokes this without a null check, so a handler must be attached before Process
        /// is called.
        /// </summary>
        public event DataUpdateHandler DataIsUpdated;

        public delegate void CommunicationFailHandler();
        /// <summary>
        /// Raised from backgroundWorker1_DoWork, so handlers run on the worker thread rather than
        /// the UI thread and must be attached before Start.
        /// </summary>
        public event CommunicationFailHandler CommunicationFailed;

        public delegate void CommunicationProgressHandler();
        /// <summary>
        /// Raised on the caller's thread before every sync attempt and every first-connection block
        /// read, so it also needs a handler before Start is called.
        /// </summary>
        public event CommunicationProgressHandler CommunicationInProgress;

        #endregion Properties/Events

        #region construction/destruction

        /// <summary>
        /// Builds the lookup table and one storage object per block type; these objects are the
        /// only place GetDataBlock stores received data and the only source SetDataBlock sends
        /// from.
        /// </summary>
        private Protocol()
        {
            LookupList = new BlockList();                           //Get A new List

            FirstDataList = new List<byte>();
            AutomatedList = new List<byte>();   //Erase an existing list
            
            gDB6 = new ComBlockDB6();
            gErrorCount = new ComBlockErrorCount();
            gErrors = new ComBlockErrors();
            gGreenPar = new ComBlockGreenPar();
            gIO = new ComBlockInOut();
            gParameter = new ComBlockPara();
            gPDDynamic = new ComBlockPDDynamic();
            gPDStatic = new ComBlockPDStatic();
            gInfo = new ComBlockProductInfo();
            gUserId = new ComBlockUserId();

            this.Settings = AuthorizationSetting.Instance;

        }


        //end of construction/destruction
        #endregion construction/destruction



        public void Process()
        {
            // Lets a caller raise DataIsUpdated on demand; nothing else in this class raises it.
            OnChange();				//Fire The refresh event
        }


        private void OnChange()
        {
            DataIsUpdated();       //fire event
        }

        #region Timer Communication ***********************************************************

        /// <summary>
        /// Returns true only when the sync, the probe of block 100, the device-type check and the
        /// full read all succeed; in every other case the worker is not started.
        /// </summary>
        public bool Start(string ComPortName)
        {
            // An existing Communication is reused, so ComPortName is ignored until Stop has set
            // Com back to null.
            if (Com == null)
                Com = new Communication(ComPortName);

            //Idle the uC, wait for device to come alive:
            if (GoToIdleLine())
            {
                Thread.Sleep(100);
                // The timing switch follows the 5-baud sync, so every block exchange after this
                // line uses the changed timing.
                Com.ChangeCommunication();   //Change timing
                // The USERID block is the probe; GetDataBlock returns false both when it has no RX
                // entry in BlockList and when no valid reply arrives.
                if (GetDataBlock((int)BlockList.TYPE.USERID))       //try to communicate
                {
                    // DeviceType comes from gUserId, which GetDataBlock fills only for the USERID
                    // block; any other value makes Start return false without reading the rest.
                    if (this.gUserId.DeviceType == 11)
                        if (RetrieveAllDataFromTimer())
                            {
                                //At last, precondition & resume communication to background worker
                                //initialize 
                                backgroundWorker1 = new BackgroundWorker();
                                // Cancellation support is what lets Stop end the worker loop
                                // through CancelAsync.
                                backgroundWorker1.WorkerSupportsCancellation = true;
                                backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
                                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);

                                //run as regularly scheduled
                                this.WorkerState = WORKERSTATES.HEARTBEAT;
                                // WorkerState is set before the worker starts, so its first pass
                                // sends a heartbeat straight away because CommunicationTimer
                                // starts at 0.
                                backgroundWorker1.RunWorkerAsync();

                                return true;
                            }
                }
            }

            return false;
        }

        /// <summary>
        /// Cancels the worker, waits for it, then disposes the worker and the port; Com becomes
        /// null so the next Start builds a new Communication.
        /// </summary>
        public void Stop()
        {
            int SystemTime;

            if (backgroundWorker1 != null)
            {

                if (backgroundWorker1.IsBusy)//block thread
                    if (WorkerStopped == false)
                    {
                        backgroundWorker1.CancelAsync();          //Send a cancel signal to the worker routine

                        // The TickCount difference stays correct across wraparound because int
                        // subtraction wraps: starting at int.MaxValue - 500, a reading of
                        // int.MinValue + 499 gives a difference of 1000.
                        SystemTime = Environment.TickCount;         //Wait for at most 2 seconds for the worker to cancel (that always happens)
                        // The spin ends as soon as the worker sets WorkerStopped on its way out,
                        // or after 2000 ms, whichever comes first.
                        while ((WorkerStopped == false) & (Environment.TickCount - SystemTime < 2000))
                        { /* DO NOTHING UNTIL A 'QUIT' MESSAGE HAS BEEN SENT BY THE WORKER */  }

                    }
                if (backgroundWorker1 != null) backgroundWorker1.Dispose();
            }

            if (Com != null) Com.Dispose();


            // Clearing the field makes the next Start create a fresh Communication with whatever
            // port name it receives.
            Com = null;

        }

        #region backgroundWorker routines


        /// <summary>
        /// Each loop pass handles one state. Between exchanges a pass sleeps about 10 ms, and
        /// CommunicationTimer counts down by 10 per pass. AutoUpdateFailures counts consecutive
        /// AUTO read failures. HeartBeatFailures counts heartbeat failures and keeps its value
        /// across state changes.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;               //block thread element of class worker

            bool bok;

            int AutoUpdateFailures = 0;
            int CommunicationTimer = 0;
            byte[] message = new byte[3];

            // Resetting the flags here drops any request made before the worker thread actually
            // began running.
            this.WorkerStopped = false;             //Set Worker Variables to OFF
            this.WorkerGoToAutoList = false;
            this.WorkerGoToHeartBeat = false;
            this.WorkerGoToIdle = false;

            while (!worker.CancellationPending)     //HANG UNTIL THE END OF TIMES OR A CANCEL REQUEST ARRIVES FROM THE UI
            {
                switch (this.WorkerState)
                { 
                    // IDLE sends nothing on the port; if both flags are set, AUTO wins because it
                    // is checked second.
                    case WORKERSTATES.IDLE:
                        this.WorkerGoToIdle = false;                                //Flag Clear, Already Idle Now
                        if (this.WorkerGoToHeartBeat == true)                       //Flag requests a HeartBeat State
                            this.WorkerState = WORKERSTATES.HEARTBEAT;

                        if (this.WorkerGoToAutoList == true)                        //Flag requests an Automated Updates State
                            this.WorkerState = WORKERSTATES.AUTO;

                        // MAXHEARTBEAT_FAILURE is used here only as a 10 ms poll step.
                        Thread.Sleep(MAXHEARTBEAT_FAILURE);
                        break;

                    case WORKERSTATES.AUTO:
                        this.WorkerGoToAutoList = false;                            //Clear flag: we are already in AutomatedList updates

                        // CommunicationTimer is shared with HEARTBEAT, so switching to AUTO first
                        // waits out whatever countdown the heartbeat left.
                        if (CommunicationTimer == 0)                                //Full delay expired, go do the job:
                            {
                                foreach(byte item in AutomatedList)
                                { if (worker.CancellationPending) break; 
                                
                                    // Each call can block for the 10 ms pause plus up to the 800
                                    // ms read timeout of GetDataFromTimer.
                                    bok = GetDataBlock(item);                       //attempt to retrieve block, frozen here until there is an answer or a Timeout
                                    if (bok) AutoUpdateFailures = 0;               //Failure count goes to 0
                                        else AutoUpdateFailures++;

                                    //React to successive comm failures:
                                    if (AutoUpdateFailures > MAXHEARTBEAT_FAILURE) 
                                    {
                                        CommunicationFailed();                      //tell the CommunicationFailed event that something is wrong
                                        AutoUpdateFailures = 0;
                                    }

                                    // Flags are checked after every block, so a halt waits for at
                                    // most one block exchange rather than a whole cycle.
                                    if (this.WorkerGoToIdle == true)                //Skip out of loop and goto Idle if we receive its flag:
                                    { this.WorkerState = WORKERSTATES.IDLE; break; }
                                    if (this.WorkerGoToHeartBeat == true)          //Skip out of loop and goto HeartBeat if we receive its flag:
                                    { this.WorkerState = WORKERSTATES.HEARTBEAT; break; }

                                    if (worker.CancellationPending) break;          //Last safety before exit worker thread:
                                    Thread.Sleep(20);                                //millisecs
                                }
                                // Also set after an early break; with AutoDelay 400 the next cycle
                                // starts after 40 passes of 10 ms each, plus the time spent in the
                                // passes.
                                CommunicationTimer = AutoDelay;           //frame delay before the next update cycle
                            }


                            //prepare for the next cycle:
                        else
                            {
                                if (this.WorkerGoToIdle == true) this.WorkerState = WORKERSTATES.IDLE;        //Skip out of delay loop and goto Idle if we receive its flag:
                                if (this.WorkerGoToHeartBeat == true) this.WorkerState = WORKERSTATES.HEARTBEAT;   //Skip out of delay loop and goto HeartBeat if we receive its flag:

                                if (!worker.CancellationPending)
                                    {Thread.Sleep(MAXHEARTBEAT_FAILURE);
                                        // The countdown drops by 10 and stops at 0, so 400 steps
                                        // through 390, 380, … 10 to 0, and 15 through 5 to 0.
                                        CommunicationTimer = Math.Max(0, CommunicationTimer - MAXHEARTBEAT_FAILURE);
                                    }
                            }

                        break;

                    // A state change requested here takes effect on the next pass; this pass still
                    // sends a heartbeat if the countdown is already 0.
                    case WORKERSTATES.HEARTBEAT:
                        this.WorkerGoToHeartBeat = false;                           //Clear flag: we are already in the desired state

                        if (this.WorkerGoToIdle == true)                            //requests an Idle State
                            this.WorkerState = WORKERSTATES.IDLE;

                        if (this.WorkerGoToAutoList == true)                        //requests an Automated Updates State
                            this.WorkerState = WORKERSTATES.AUTO;


                        if (worker.CancellationPending) break;
                       
                        { //Do the Heartbeat only every AUTODELAY ms, wait as little as possible to play catchup with the requests
                            if (CommunicationTimer == 0)
                            {
                                //Try to Hear our Device, simple exchange
                                //Send HeartBeat: Byte 0xF5 / Expect Bytes 0xF5, 0xF6
                                Com.ClearRxBuffer();

                                message[0] = message[1] = 0x00;
                                Com.SendByte((byte)COMMANDS.PC_STILL_PRESENT);
                                // The device must echo PC_STILL_PRESENT and add
                                // TIMER_STILL_PRESENT within 250 ms; on success the next heartbeat
                                // follows after the 400 ms countdown, and after a failure it is
                                // retried after only 150 ms.
                                if (Com.ReadXBytesFromBuffer(2, message, 250))
                                    if (message[0] == (byte)COMMANDS.PC_STILL_PRESENT && message[1] == (byte)COMMANDS.TIMER_STILL_PRESENT)
                                    { HeartBeatFailures = 0; CommunicationTimer = AUTODELAY; }
                                    else { HeartBeatFailures++; CommunicationTimer = 150; }
                                else { HeartBeatFailures++; CommunicationTimer = 150; }

                                // HeartBeatFailures is not reset here, so once it passes 10 every
                                // further failure raises the event again until a good reply or
                                // ResumeCommunication resets it.
                                if (HeartBeatFailures > MAXHEARTBEAT_FAILURE)   //Too many comm failures occurred:
                                    CommunicationFailed();                      //tell the CommunicationFailed event that something is wrong

                            }
                            //Wait for next cycle, that defines how often we check for data from device:
                            else                //Delay send of heartbeat:
                            {
                                if (!worker.CancellationPending)
                                    Thread.Sleep(MAXHEARTBEAT_FAILURE);

                                CommunicationTimer = Math.Max(0, CommunicationTimer - MAXHEARTBEAT_FAILURE);
                            }
                        }
                        break;

                    default:
                    // Any other state, including SWITCHING, requests cancellation so the while
                    // condition ends the loop on its next check.
                    case WORKERSTATES.STOPPED:
                        worker.CancelAsync();
                        break;
                }
            }

            // Stop polls this flag to know the worker has left its loop.
            WorkerStopped = true;   //Show that we have fully stopped the background worker
            this.WorkerState = WORKERSTATES.STOPPED;
        }


        /// <summary>
        /// Reports a state only once the worker has both reached it and cleared its flag. After
        /// HaltCommunication it returns HEARTBEAT until the worker switches, then SWITCHING until
        /// the IDLE case clears WorkerGoToIdle, and then IDLE.
        /// </summary>
        public WORKERSTATES GetWorkerState()
        {
            if (this.WorkerState == WORKERSTATES.STOPPED)
                return WORKERSTATES.STOPPED;
            if (this.WorkerState == WORKERSTATES.IDLE && this.WorkerGoToIdle == false)
                return WORKERSTATES.IDLE;
            if (this.WorkerState == WORKERSTATES.HEARTBEAT && this.WorkerGoToHeartBeat == false)
                return WORKERSTATES.HEARTBEAT;
            if (this.WorkerState == WORKERSTATES.AUTO && this.WorkerGoToAutoList == false)
                return WORKERSTATES.AUTO;

            return WORKERSTATES.SWITCHING;
        }


        /// <summary>
        /// Blocks the caller until the worker has handled the request. The wait has no timeout, so
        /// it needs a running worker; once it returns the worker is idle and the port is free for
        /// foreground calls such as SetDataBlock.
        /// </summary>
        public void HaltCommunication()
        {
            //Change State
            rw.EnterWriteLock();
            this.WorkerGoToHeartBeat = false;
            this.WorkerGoToAutoList = false;
            this.WorkerGoToIdle = true;
            rw.ExitWriteLock();

            //wait for state transition:
            while (GetWorkerState() != WORKERSTATES.IDLE)
            { Thread.Sleep(MAXHEARTBEAT_FAILURE); /* Wait Until We Get Halted to do something */ }
        }


        /// <summary>
        /// Does not wait for the transition and also clears HeartBeatFailures, so the failure count
        /// restarts from zero in the new heartbeat phase.
        /// </summary>
        public void ResumeCommunication()  //Goto HEARTBEAT state by default
        {
            //change state
            rw.EnterWriteLock();
            this.WorkerGoToHeartBeat = true;
            HeartBeatFailures = 0;                   //rest HBF counter there...
            this.WorkerGoToAutoList = false;
            this.WorkerGoToIdle = false;
            rw.ExitWriteLock();
        }


        /// <summary>
        /// Uses the default 400 ms pause between cycles over AutomatedList.
        /// </summary>
        public void StartAutoUpdate()
        {
            rw.EnterWriteLock();
            this.WorkerGoToHeartBeat = false;
            this.WorkerGoToAutoList = true;
            this.WorkerGoToIdle = false;
            AutoDelay = AUTODELAY;
            rw.ExitWriteLock();
        }

        /// <summary>
        /// Delay is counted down in 10 ms steps by the AUTO case before each new cycle.
        /// </summary>
        public void StartAutoUpdate(int Delay)
        {
            rw.EnterWriteLock();
            this.WorkerGoToHeartBeat = false;
            this.WorkerGoToAutoList = true;
            this.WorkerGoToIdle = false;
            AutoDelay = Delay;
            rw.ExitWriteLock();
        }
        

        #region end of backgroundWorker routine

        /// <summary>
        /// Nothing to do here: Stop learns the worker has ended through WorkerStopped instead.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }


        #endregion
        #endregion backgroundWorker routines



        public void EraseAutomatedList()
        {
            AutomatedList.Clear();
        }

        /// <summary>
        /// Duplicates are kept, so a block added twice is read twice per auto cycle.
        /// </summary>
        public void AddToAutomatedList(byte MessageType)
        {
            AutomatedList.Add(MessageType);
        }

        /// <summary>
        /// Reads the ten block types in the listed order, giving each up to five tries. It stops at
        /// the first block that fails all five and returns false, leaving the later blocks unread.
        /// </summary>
        private bool RetrieveAllDataFromTimer()
        {
            bool bRet = false;
            int Counter = 0;

            //Add Here message numbers to retrieve at first connection:
            FirstDataList.Add((byte)(BlockList.TYPE.USERID));
            FirstDataList.Add((byte)(BlockList.TYPE.PRODUCTINFO));
            FirstDataList.Add((byte)(BlockList.TYPE.ERRORS));
            FirstDataList.Add((byte)(BlockList.TYPE.DAY6));
            FirstDataList.Add((byte)(BlockList.TYPE.GREENPAR));
            FirstDataList.Add((byte)(BlockList.TYPE.PDDYNAMIC));
            FirstDataList.Add((byte)(BlockList.TYPE.PDSTATIC));
            FirstDataList.Add((byte)(BlockList.TYPE.PARA));
            FirstDataList.Add((byte)(BlockList.TYPE.INOUT));
            FirstDataList.Add((byte)(BlockList.TYPE.ERRORCOUNT));

            foreach (byte item in FirstDataList)
            {
                // Counter goes back to 0 after a success, so each block gets its own five tries; a
                // block that fails four times and then succeeds still lets the loop continue.
                do
                {
                    CommunicationInProgress();

                    bRet = GetDataBlock(item);
                    if (bRet == true)
                        Counter = 0;
                    else Counter++;

                } while ((bRet == false) && (Counter < 5));
                
                if (bRet == false) 
                    break;
            }

            return bRet;
        }


        /// <summary>
        /// GetDataBlock retrieves a block of data from the timer and stores it in the corresponding storage object
        /// </summary>
        /// <param name="ID"></param>
        /// <returns>false if no comm with timer</returns>
        public bool GetDataBlock(int ID)
        {

            byte Command=0;
            int Quantity=0;
            bool bRet = false;

            // RetrieveBlockItem provides the command byte and payload length for a read; an ID
            // without an RX entry returns false and nothing is sent.
            if (LookupList.RetrieveBlockItem(ID, ref Command, ref Quantity, BlockList.RxOrTx.RX_REQ))
            {
                // The reply is Quantity + 3 bytes (echo, SENDING_DATA_TO_THE_PC, payload,
                // checksum), so Quantity must be at most 47 for this buffer.
                byte[] Storage = new byte[50];
                if (GetDataFromTimer(Command, Quantity, Storage) == true)
                {
                    // Moves the payload to the front: with Quantity 4, the reply [cmd, 0x13, a, b,
                    // c, d, sum] leaves a, b, c, d in Storage[0..3] for SetData.
                    Buffer.BlockCopy(Storage, 2, Storage, 0, Quantity);

                    //Pass the data to the storage procedure defined by ID (Index).
                    switch (ID)
                    { 
                        // An ID that has a lookup entry but no case here still returns true, while
                        // its data is discarded.
                        case (int)BlockList.TYPE.USERID:    gUserId.SetData(Storage, Quantity);     break;
                        case (int)BlockList.TYPE.PRODUCTINFO:     gInfo.SetData(Storage, Quantity);break;
                        case (int)BlockList.TYPE.ERRORS:    gErrors.SetData(Storage, Quantity);     break;
                        case (int)BlockList.TYPE.DAY6:      gDB6.SetData(Storage,Quantity);         break;
                        case (int)BlockList.TYPE.GREENPAR:  gGreenPar.SetData(Storage, Quantity);   break;
                        case (int)BlockList.TYPE.PDDYNAMIC: gPDDynamic.SetData(Storage, Quantity);  break;
                        case (int)BlockList.TYPE.PDSTATIC:  gPDStatic.SetData(Storage, Quantity);   break;
                        case (int)BlockList.TYPE.PARA:      gParameter.SetData(Storage, Quantity);  break;
                        case (int)BlockList.TYPE.INOUT:     gIO.SetData(Storage, Quantity);         break;
                        case (int)BlockList.TYPE.ERRORCOUNT:gErrorCount.SetData(Storage, Quantity); break;
                    }

                    bRet = true;
                }
                else bRet = false;

            }

            return bRet;
        }


        /// <summary>
        /// Invoke SetDataBlock to modify the timer:
        /// </summary>
        /// <param name="ID"></param> ID to the data block
        /// <param name="WriteToEeprom"></param>true to have timer write to eeprom when done
        /// <returns></returns>
        public bool SetDataBlock(int ID, bool WriteToEeprom)                   //Send Data from storage I/O to Timer
        {

            byte Command = 0;
            int DataSize = 0;
            byte[] Storage = new byte[60];
            bool bRet = true;
            


            // The TX entry gives the command byte and a starting size; GetData may change both
            // DataSize and the Storage array through ref.
            if (LookupList.RetrieveBlockItem(ID, ref Command, ref DataSize, BlockList.RxOrTx.TX_REQ))
            {
                switch (ID)
                {
                    case (int)BlockList.TYPE.USERID:    this.gUserId.GetData(ref Storage, ref DataSize);    break;
                    case (int)BlockList.TYPE.PRODUCTINFO:     this.gInfo.GetData(ref Storage, ref DataSize);break;
                    case (int)BlockList.TYPE.ERRORS:    this.gErrors.GetData(ref Storage, ref DataSize);    break;
                    case (int)BlockList.TYPE.DAY6:      this.gDB6.GetData(ref Storage, ref DataSize);       break;
                    case (int)BlockList.TYPE.GREENPAR:  this.gGreenPar.GetData(ref Storage, ref DataSize);  break;
                    case (int)BlockList.TYPE.PDDYNAMIC: this.gPDDynamic.GetData(ref Storage, ref DataSize); break;
                    case (int)BlockList.TYPE.PDSTATIC:  this.gPDStatic.GetData(ref Storage, ref DataSize);  break;
                    case (int)BlockList.TYPE.PARA:      this.gParameter.GetData(ref Storage, ref DataSize); break;
                    case (int)BlockList.TYPE.INOUT:     this.gIO.GetData(ref Storage, ref DataSize);        break;
                    case (int)BlockList.TYPE.ERRORCOUNT:this.gErrorCount.GetData(ref Storage, ref DataSize);break;
                    // An unknown ID sends nothing and makes the method return false.
                    default: bRet = false;  break;       //no match, no display
                }

                if (bRet == true)                       //Structure Profile match found, send data to the controller
                {

                    // Reset so that only a confirmed transfer, and a confirmed commit when one is
                    // requested, returns true.
                    bRet = false;
                    if (SendDataToTimer(Command, DataSize, Storage) == true)
                    {
                        //answer from timer is DATA_RECEIVED_CORRECTLY:
                        bRet = true;
                        if (WriteToEeprom)
                        {
                            // The commit is a separate exchange: WRITE_TO_EEPROM is sent and a
                            // two-byte reply is awaited for 350 ms, reusing Storage as the receive
                            // buffer.
                            Thread.Sleep(MAXHEARTBEAT_FAILURE);
                            Com.ClearRxBuffer();

                            Com.SendByte((byte)(COMMANDS.WRITE_TO_EEPROM));
                            bRet = Com.ReadXBytesFromBuffer(2, Storage, 350);
                            // Only the second reply byte is compared; the commit counts as done
                            // when it equals DATA_WRITTEN_TO_EEPROM.
                            if (bRet)
                                bRet = (Storage[1] == (byte)COMMANDS.DATA_WRITTEN_TO_EEPROM);
                        }

                    }//end successful comm with timer
                }//End valid Structure Profile

            }//End GetStructureProfile
            else bRet = false; //LookupList.RetrieveBlockItem failed (name)

            return bRet;
        }      







        /// <summary>
        /// Handshake: send the command byte and expect its echo plus READY_TO_RECEIVE_DATA within
        /// 200 ms. Then send SENDING_DATA_TO_TIMER, the payload and the checksum, and expect Size +
        /// 3 bytes ending in DATA_RECEIVED_CORRECTLY. buf holds 60 bytes, so Size must not exceed
        /// 57.
        /// </summary>
        private bool SendDataToTimer(byte Command, int Size, byte[] Storage)
        {
            byte[] messages = new byte[2];
            byte[] buf = new byte[60];
            byte sum = 0;
            int Counter = 0;
            bool bRet = false;
            

            // Counter++ < 3 is true for 0, 1 and 2 and false for 3, so the loop makes at most four
            // attempts.
            do  //Try up to four times to send stuff to the device:
            {
                Thread.Sleep(MAXHEARTBEAT_FAILURE);
                buf[0] = (byte)COMMANDS.SENDING_DATA_TO_TIMER;   // 0x11  Message setting : 'I am an instruction to the timer'
                //Buffer fecthing:
                sum = 0;
                // The checksum is the byte sum of the payload modulo 256: payload 0x80, 0x90 adds
                // up to 0x110, which is stored as 0x10.
                for (int i = 0; i < Size; i++)
                { sum += Storage[i]; buf[1 + i] = Storage[i]; }
                buf[Size + 1] = sum;            //Checksum

                //Clear Reception buffer, make sure we have latest information
                Com.ClearRxBuffer();

                //Send Command (setting):
                Com.SendByte(Command);
                if (Com.ReadXBytesFromBuffer(2, messages, 200))
                {
                    if (messages[0] == Command && messages[1] == (byte)COMMANDS.READY_TO_RECEIVE_DATA)
                    {       //OK we are sending

                        //Block Transmission From Memory:
                        Com.SendBuffer(buf, Size + 2);

                        //Wait for answer
                        if (Com.ReadXBytesFromBuffer(Size + 3, buf, AUTODELAY))
                            if (buf[Size + 2] == (byte)COMMANDS.DATA_RECEIVED_CORRECTLY)
                                bRet = true;
                    }
                }

                if (bRet) break;
            } while (Counter++ < 3);


            return bRet;
        }



        /// <summary>
        /// Send Command and return data from timer.
        /// </summary>
        /// <returns></returns>
        private bool GetDataFromTimer(byte Command, int Size, byte[] Storage)
        {
            byte addone = 0;

            Thread.Sleep(MAXHEARTBEAT_FAILURE);     //Delay to time
            // Clearing the receive buffer first keeps stale bytes from an earlier exchange out of
            // this reply.
            Com.ClearRxBuffer();
            Com.SendByte(Command);

            if (!Com.ReadXBytesFromBuffer(Size + 3, Storage, 800))
                return false;
            if (Storage[0] != Command)
                return false;
            if (Storage[1] != (byte)COMMANDS.SENDING_DATA_TO_THE_PC)
                return false;                   

            //Valid Response
            int i;
            // After the loop i equals Size, so Storage[i + 2] is the checksum byte; with payload
            // 0x01, 0xFF the sum wraps to 0x00, which must be the byte that follows.
            for (i = 0; i < Size; i++) addone += Storage[i + 2];                      //Check Add one
            if (addone != Storage[i + 2])
                return false;

            return true;
        }







        /// <summary>
        /// Makes up to three sync attempts with a 2300 ms pause after each failed one but the last,
        /// so a failed sync takes about three read timeouts plus two pauses. When Com is null it
        /// reports success at once.
        /// </summary>
        private bool GoToIdleLine()
        {
            byte[] message=new byte[50];
            bool found=false;
            int SyncAttempts=0;

            if (Com == null)
                return true;

            do
            {
                this.CommunicationInProgress();


                Com.Tx5BaudAddress();   //Send Sync signal

                SyncAttempts++;
                // Twelve bytes must arrive within 400 ms; if they do not, found keeps its false
                // value and the attempt counts as failed.
                if (Com.ReadXBytesFromBuffer(12, message, AUTODELAY))
                { found = FindIdleLineSyncKey(message, 0x6E, 0x06, 12); }

                if (found == false && SyncAttempts >= 3)
                    return false;

                if (found == false)
                    Thread.Sleep(2300);

            } while (found == false);

            return true;
        }


        /// <summary>
        /// Returns true if the two key bytes appear next to each other anywhere in the first Size
        /// positions. The scan reads Search[i + 1], so the buffer must hold at least Size + 1
        /// bytes, which the 50-byte buffer of GoToIdleLine does.
        /// </summary>
        private bool FindIdleLineSyncKey(byte[] Search, byte Key1, byte Key2, int Size)
        {
            
            bool bFound=false;
            //search the buffer for the magic number:
            for (int i = 0; i < Size; i++)
            {
                if ((Search[i] == Key1) && (Search[i + 1] == Key2))
                {
                    bFound = true;
                    //message block found here:
                    break;
                }
            }  //end if block #1 found

            return bFound;
        }
        #endregion Timer Communication 

        #region data members

        //Data Members
        private Communication Com;
        /// <summary>
        /// Maps a block ID and direction to the command byte and payload size used by GetDataBlock
        /// and SetDataBlock.
        /// </summary>
        private BlockList LookupList;

        /// <summary>
        /// Public so forms can read and edit them: GetDataBlock overwrites them from the device,
        /// and SetDataBlock sends their current contents back.
        /// </summary>
        public ComBlockDB6 gDB6;
        public ComBlockErrorCount gErrorCount;
        public ComBlockErrors gErrors;
        public ComBlockGreenPar gGreenPar;
        public ComBlockInOut gIO;
        public ComBlockPara gParameter;
        public ComBlockPDDynamic gPDDynamic;
        public ComBlockPDStatic gPDStatic;
        public ComBlockProductInfo gInfo;
        public ComBlockUserId gUserId;

        /// <summary>
        /// Filled by RetrieveAllDataFromTimer with the block types read at connection.
        /// </summary>
        List<byte> FirstDataList;
        /// <summary>
        /// Block types read on each AUTO cycle, maintained by EraseAutomatedList and
        /// AddToAutomatedList.
        /// </summary>
        List<byte> AutomatedList;

        private BackgroundWorker backgroundWorker1;

        /// <summary>
        /// Set by the worker only when its loop ends; Stop waits on it.
        /// </summary>
        private bool WorkerStopped;
        public enum WORKERSTATES
        {
            STOPPED,
            IDLE,
            AUTO,
            HEARTBEAT,
            SWITCHING
        }
        /// <summary>
        /// Written by Start and by the worker thread, and read by GetWorkerState from other
        /// threads.
        /// </summary>
        private WORKERSTATES WorkerState;  //switching
        private bool DebugActive;

        /// <summary>
        /// Set only by StartAutoUpdate, which is the only way the AUTO state is requested.
        /// </summary>
        private int AutoDelay;
        /// <summary>
        /// The three go-to flags are requests from the UI; the worker clears each one when it
        /// enters the requested state.
        /// </summary>
        private bool WorkerGoToIdle;
        private bool WorkerGoToHeartBeat;
        private bool WorkerGoToAutoList;
        /// <summary>
        /// Consecutive failed heartbeats, cleared by a good reply or by ResumeCommunication.
        /// </summary>
        private int HeartBeatFailures;

        #endregion data members


    }//end of Protocol

}//end of namespace
