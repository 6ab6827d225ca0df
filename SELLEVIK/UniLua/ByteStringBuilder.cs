/*
 * Collects copies of byte ranges in a linked list and joins them into a string when asked.
 * ToString widens each byte to one char with the same code value (0–255), so the result has
 * exactly one char per appended byte. A multi-byte encoded character therefore becomes several
 * chars.
 */
using System;
using System.Collections.Generic;

namespace UniLua
{
    /// <summary>
    /// 用于Lua内执行字符串拼接操作的StringBuilder类
    /// </summary>
    class ByteStringBuilder
    {
        /// <summary>
        /// Holds private copies of the appended ranges, in the order they were appended.
        /// </summary>
        LinkedList<byte[]> BufList;
        /// <summary>
        /// Must equal the sum of all node lengths, because ToString uses it to size its char array.
        /// </summary>
        int TotalLength;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ByteStringBuilder()
        {
            BufList = new LinkedList<byte[]>();
            TotalLength = 0;
        }

        /// <summary>
        /// 输出字符串表示，用于将堆积起来的字节缓冲转化为System.String
        /// </summary>
        /// <returns>拼接好的字符串</returns>
        public override string ToString()
        {
            // With nothing appended, or only zero-length ranges, the result is empty.
            if (TotalLength <= 0)
                return string.Empty;

            // NOTE: 以下构造char数组的方式是必要的，否则当字符串中包含非ASCII字符时，将发生乱码
            char[] bytes = new char[TotalLength];
            int length = 0;
            for (LinkedListNode<byte[]> node = BufList.First; node != null; node = node.Next)
            {
                byte[] nodeBytes = node.Value;
                // Each byte maps directly to a char, so byte 0x41 becomes 'A' and byte 0xC3
                // becomes U+00C3.
                for (int i = 0; i < nodeBytes.Length; ++i)
                    bytes[length++] = (char)nodeBytes[i];
            }
            return new string(bytes);
        }

        /// <summary>
        /// 追加一段字节缓冲到当前字节缓冲的末尾
        /// </summary>
        /// <returns>追加完成后的字节缓冲</returns>
        /// <param name="bytes">要追加的字节缓冲数组</param>
        /// <param name="start">要追加的字节范围起始下标</param>
        /// <param name="length">要追加的字节范围长度</param>
        public ByteStringBuilder Append(byte[] bytes, int start, int length)
        {
            // The range is copied, so later changes to the caller's array do not affect the
            // result. A zero length adds an empty node.
            byte[] newBytes = new byte[length];
            Array.Copy(bytes, start, newBytes, 0, length);
            BufList.AddLast(newBytes);
            TotalLength += length;
            return this;
        }
    }
}
