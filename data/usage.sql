CREATE TABLE times_phrase_used (id INTEGER PRIMARY KEY, times_used INTEGER);
