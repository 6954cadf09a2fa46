/*
 * Hands out fixed-size slices of one shared byte array to SocketAsyncEventArgs objects for socket
 * I/O. InitBuffer must run first to allocate the array and reset state. SetBuffer reuses a freed
 * slice offset from the stack when one exists and otherwise claims the next untouched slice.
 * FreeBuffer returns a slice's offset to that stack.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Net.Sockets;


namespace NetClient
{
    public class BufferManager
    {
        private int i_totalBytes;       // max buffer length
        private int i_bufferSize;       // single receive buffer length
        private byte[] a_buffer;
        private Stack<int> s_freeIndexPool;
        private int i_currentIndex;

        public BufferManager(int _totalBytes, int _bufferSize)
        {
            i_totalBytes = _totalBytes;
            i_bufferSize = _bufferSize;
            s_freeIndexPool = new Stack<int>();
            i_currentIndex = 0;
        }

        public void InitBuffer()
        {
            // Reallocating discards every slice handed out so far, so InitBuffer must not run
            // while args still hold slices.
            a_buffer = new byte[i_totalBytes];
            s_freeIndexPool.Clear();
            i_currentIndex = 0;
        }

        public bool SetBuffer(SocketAsyncEventArgs _args)
        {
            if (s_freeIndexPool.Count > 0)
            {
                _args.SetBuffer(a_buffer, s_freeIndexPool.Pop(), i_bufferSize);
            }
            else
            {
                // With total 1024 and slice 256, offsets 0, 256, 512 and 768 are given out; then
                // the index reaches 1024, 768 < 1024 holds, and the call fails.
                if ((i_totalBytes - i_bufferSize) < i_currentIndex)
                {
                    return false;
                }

                _args.SetBuffer(a_buffer, i_currentIndex, i_bufferSize);
                i_currentIndex += i_bufferSize;
            }

            return true;
        }

        public void FreeBuffer(SocketAsyncEventArgs _args)
        {
            // The offset is taken from the args, so freeing args that never got a slice pushes 0
            // and lets that slice be handed out twice.
            s_freeIndexPool.Push(_args.Offset);
            _args.SetBuffer(null, 0, 0);
        }


    }

}// end namespace
