/*
 * Tests that the phrase handler gives out every phrase once before it repeats any, keeps its usage
 * counts across a restart, and falls back to the configured error phrase when a usage row names no
 * phrase. Each test first resets the host with a data directory and a seed, then builds a handler
 * on two SimpleSQL managers: one for phrases, one for usage counts.
 */
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;
using Xunit;

public class WheelDatabaseHandlerTests : HostTest {
    /// <summary>
    /// Used as both the error phrase and the error category, so an error result reads as this
    /// marker, a colon and the marker again.
    /// </summary>
    private const string ERROR = "ΣΦΑΛΜΑ";

    private class Count {
        public int n;
    }

    private static WheelDatabaseHandler CreateHandler() {
        WheelDatabaseHandler handler = new GameObject().AddComponent<WheelDatabaseHandler>();
        handler.dbErrorPhrase = ERROR;
        handler.dbErrorCategory = ERROR;
        handler.dbManager = new GameObject().AddComponent<SimpleSQLManager>();
        handler.dbManager.databaseFile = "phrases.db";
        handler.userDbManager = new GameObject().AddComponent<SimpleSQLManager>();
        handler.userDbManager.databaseFile = "usage.db";
        return handler;
    }

    /// <summary>
    /// Joins category and words, so two draws match only if both parts are equal.
    /// </summary>
    private static string NextPhrase(WheelDatabaseHandler handler) {
        Phrase phrase = handler.GetRandomPhrase();
        return phrase.category + ": " + string.Join(" ", phrase.GetPhraseSplit());
    }

    [Fact]
    public void EveryPhraseComesOnceBeforeAnyComesTwice() {
        string dir = NewDataDir();
        Host.Reset(dir, 7);
        WheelDatabaseHandler handler = CreateHandler();
        int phrases = handler.dbManager.Query<Count>("SELECT COUNT(*) AS n FROM wheel_phrase")[0].n;
        Assert.True(phrases >= 12);

        HashSet<string> firstRound = new HashSet<string>();
        for (int i = 0; i < phrases; i++) {
            // Add returns false on a duplicate, so any repeat within one round fails the test.
            Assert.True(firstRound.Add(NextPhrase(handler)));
        }
        Assert.DoesNotContain(firstRound, phrase => phrase.Contains(ERROR));

        // The usage counts persist: a new start goes on with the second round.
        Host.Reset(dir, 8);
        handler = CreateHandler();
        HashSet<string> secondRound = new HashSet<string>();
        for (int i = 0; i < phrases; i++) {
            Assert.True(secondRound.Add(NextPhrase(handler)));
        }
        // The seed differs from the first start, yet the second round must cover exactly the same
        // phrases.
        Assert.Equal(firstRound, secondRound);
        // After two full rounds, each phrase's usage count should be exactly 2.
        Assert.Equal(phrases, handler.userDbManager.Query<Count>(
            "SELECT COUNT(*) AS n FROM times_phrase_used WHERE times_used = ?", 2)[0].n);
    }

    [Fact]
    public void UsageIdWithoutPhraseGivesErrorPhrase() {
        Host.Reset(NewDataDir(), 1);
        WheelDatabaseHandler handler = CreateHandler();
        // Adds a usage row with a count of -1, below any real count, under an id the test expects
        // to have no matching phrase.
        handler.userDbManager.Execute("INSERT INTO times_phrase_used (id, times_used) VALUES (?, ?)", 1000, -1);

        Assert.Equal(ERROR + ": " + ERROR, NextPhrase(handler));
    }
}
