using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test fresh data folders (for Host.Reset) and removes them afterwards.
/// </summary>
public abstract class HostTest : IDisposable {
    private readonly List<string> dataDirs = new List<string>();

    protected string NewDataDir() {
        string dir = Directory.CreateTempSubdirectory("wheel-tests-").FullName;
        dataDirs.Add(dir);
        return dir;
    }

    protected static bool Open(string name) {
        return Host.Find(name) != null;
    }

    public void Dispose() {
        foreach (string dir in dataDirs) {
            Directory.Delete(dir, true);
        }
    }
}
