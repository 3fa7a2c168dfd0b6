/*
 * Picks a phrase for the Wheel game from one database while a second, user database counts how
 * often each phrase id was used, so a phrase is drawn at random from the least used ones. A
 * missing manager, an empty result or any exception yields a Phrase built from the two configured
 * error strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleSQL;

/** Database handler for the Wheel game. */
public class WheelDatabaseHandler : MonoBehaviour {
    public SimpleSQLManager dbManager;
    public SimpleSQLManager userDbManager;

    public string dbErrorCategory;
    public string dbErrorPhrase;

    /// <summary>
    /// Row type for single-integer queries; each query names its column Value.
    /// </summary>
    private class SimpleSQLInteger {
        public int Value { get; set; }
    }

    public void Awake() {
    }

    private void OnDestroy() {
        if (dbManager != null) {
            dbManager.Dispose();
        }
    }

    /** Returns a random phrase among the least used ones. */
    public Phrase GetRandomPhrase() {
        if (dbManager == null) {
            return new Phrase(dbErrorPhrase, dbErrorCategory);
        }

        try {
            string query;

            query = "SELECT MAX(id) Value FROM wheel_phrase";
            SimpleSQLInteger maxIdTemplate = dbManager.Query<SimpleSQLInteger>(query)[0];

            query = "SELECT MAX(id) Value FROM times_phrase_used";
            SimpleSQLInteger maxIdUserTemplate = userDbManager.Query<SimpleSQLInteger>(query)[0];

            // The user table can have fewer ids than the phrase table. For example, with maxima of
            // 100 and 95, ids 96 to 100 are added with a count of 0 in one transaction.
            if (maxIdTemplate.Value > maxIdUserTemplate.Value) {
                // Create more records.
                userDbManager.Execute("BEGIN");
                for (int i = maxIdUserTemplate.Value + 1; i <= maxIdTemplate.Value; i++) {
                    userDbManager.Execute("INSERT INTO times_phrase_used (id, times_used) VALUES (?, ?)", i, 0);
                }
                userDbManager.Execute("END");
            }

            // The lowest use count defines the pool, which is never empty once the table has rows.
            SimpleSQLInteger minimumUsedTemplate = userDbManager.Query<SimpleSQLInteger>("SELECT MIN(times_used) Value FROM times_phrase_used")[0];

            // Select, from the records with the fewest ocurrences, an ID randomly.
            query = "SELECT id Value FROM times_phrase_used WHERE times_used = ?";
            List<SimpleSQLInteger> ids = userDbManager.Query<SimpleSQLInteger>(query, minimumUsedTemplate.Value);
            int randomId = ids[UnityEngine.Random.Range(0, ids.Count)].Value;

            // Increment occurrence count on that phrase.
            userDbManager.Execute("UPDATE times_phrase_used SET times_used = ? WHERE id = ?", minimumUsedTemplate.Value + 1, randomId);

            // The chosen id is looked up in the phrase database. If no row is found, the error
            // phrase is returned instead.
            List<Phrase> phrases = dbManager.Query<Phrase>("SELECT phrase, category FROM wheel_phrase WHERE id = ?", randomId);

            if (phrases == null || phrases.Count == 0) {
                return new Phrase(dbErrorPhrase, dbErrorCategory);
            }

            return phrases[0];
        } catch (Exception e) {
            Debug.Log(e.StackTrace);
            return new Phrase(dbErrorPhrase, dbErrorCategory);
        }
    }
}
