// Stands in for the Unity engine: UnityEngine.Profiling and UnityEngine.Assertions.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        /// <summary>
        /// Memory figures come from the .NET garbage collector, not from Unity's native allocator,
        /// so they measure only the managed heap.
        /// </summary>
        public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(uint.MaxValue, GetTotalReservedMemoryLong()); }
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(uint.MaxValue, GetTotalAllocatedMemoryLong()); }
        public static uint GetMonoHeapSize() { return GetTotalReservedMemory(); }
        public static uint GetMonoUsedSize() { return GetTotalAllocatedMemory(); }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        public static bool raiseExceptions = false;
        static void Fail(string message, string user)
        {
            if (raiseExceptions) throw new AssertionException(message, user);
            Debug.LogAssertion(message + (user == null ? "" : "\n" + user));
        }
        /// <summary>
        /// These checks run in every build here; Unity's Assert methods are conditional on
        /// UNITY_ASSERTIONS and are compiled out of builds without it.
        /// </summary>
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Assertion failure. Value was False\nExpected: True", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Assertion failure. Value was True\nExpected: False", message); }
        public static void IsNull<T>(T value) where T : class { IsNull(value, null); }
        public static void IsNull<T>(T value, string message) where T : class
        {
            if (value is Object o ? o != null : value != null) Fail("Assertion failure. Value was not Null\nExpected: Null", message);
        }
        public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }
        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (value is Object o ? o == null : value == null) Fail("Assertion failure. Value was Null\nExpected: Value was not Null", message);
        }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!Equals(expected, actual)) Fail("Assertion failure. Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (Equals(expected, actual)) Fail("Assertion failure. Values are equal.\nExpected: " + expected + " != " + actual, message);
        }
        public static void AreApproximatelyEqual(float expected, float actual) { AreApproximatelyEqual(expected, actual, 1E-05f, null); }
        public static void AreApproximatelyEqual(float expected, float actual, string message) { AreApproximatelyEqual(expected, actual, 1E-05f, message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { AreApproximatelyEqual(expected, actual, tolerance, null); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(actual - expected) > tolerance) Fail("Assertion failure. Values are not close enough.\nExpected: " + expected + " == " + actual, message);
        }
    }
}
