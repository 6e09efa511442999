/*
 * Holds a native module handle, an unmanaged image buffer and message counters, freed together by
 * Release.
 */
using System;
using System.Runtime.InteropServices;

namespace VelriNor
{
    public unsafe class VelriNorClassInterface
    {
        public HINSTANCE__* hMod;
        public IntPtr image_data;
        public IntPtr pixel_coordinate_data;
        public Int32 current_frame_id;
        public String msg;
        public Int32 num_messages;
        public Int32 num_tracking_messages;

        /// VelriNorClass*
        public VelriNorClass* _velrinorclass;

        public VelriNorClassInterface()
        {
            bAllocated = false;
        }

        /// <summary>
        /// Clearing bAllocated afterwards makes repeat calls do nothing, so the buffer and module
        /// are not freed twice.
        /// </summary>
        public void Release()
        {
            if (bAllocated)
            {
                Marshal.FreeHGlobal(this.image_data);
                if (this.hMod != null)
                {
                    Module1.FreeLibrary(this.hMod);
                    this.hMod = null;
                }
                bAllocated = false;
            }
        }

        /// <summary>
        /// Starts false, so Release frees nothing until it is set true.
        /// </summary>
        public bool bAllocated;
    }
}
