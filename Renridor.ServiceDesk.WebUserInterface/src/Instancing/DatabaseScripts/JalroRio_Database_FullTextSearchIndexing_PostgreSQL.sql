-- PostgreSQL: full-text search indexes of a new help-desk database (run after CreateObjects).
-- Each domain keeps its indexes inside its own section below.

-- Incidents and catalogues

-- Documents
