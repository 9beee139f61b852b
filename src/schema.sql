-- The schema of meds_all_data.db: the tables and columns that the vendor's update fills
-- (TableStructManager) and that the managers read. No medicines: those come
-- only from the vendor's licensed update service.
CREATE TABLE version (version_no INTEGER, lastupdate TEXT, lasttimestamp INTEGER);
INSERT INTO version (version_no, lastupdate, lasttimestamp) VALUES (1, NULL, 0);

CREATE TABLE atc (_id INTEGER PRIMARY KEY, code TEXT, name TEXT, name_en TEXT, gabon INTEGER);
CREATE TABLE pharmagrps (_id INTEGER PRIMARY KEY, name TEXT, name_plural TEXT, gabon INTEGER);
CREATE TABLE contents (_id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE decrees (_id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE diseases (_id INTEGER PRIMARY KEY, name TEXT, active INTEGER, indications_type INTEGER, persistent_type INTEGER);
CREATE TABLE firms (_id INTEGER PRIMARY KEY, name TEXT, gabon INTEGER);
CREATE TABLE forms (_id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE doktop_descs (_id INTEGER PRIMARY KEY, desc_id INTEGER, col_idx INTEGER, name TEXT);
CREATE TABLE doktop_descs_kinds (_id INTEGER PRIMARY KEY, desc_idx INTEGER, kind INTEGER);
CREATE TABLE descs_atc (_id INTEGER PRIMARY KEY, desc_idx INTEGER, atc_idx TEXT);
CREATE TABLE descs_pg (_id INTEGER PRIMARY KEY, desc_idx INTEGER, pharmagrp_idx INTEGER, sort INTEGER);
CREATE TABLE substs (_id INTEGER PRIMARY KEY, name_pl TEXT, name_in TEXT, name_la TEXT, desc_idx INTEGER, psycho INTEGER, gabon INTEGER);
CREATE TABLE substs_descs (_id INTEGER PRIMARY KEY, item_idx INTEGER, desc_idx INTEGER);
CREATE TABLE substs_syn (_id INTEGER PRIMARY KEY, subst_idx INTEGER, name_in TEXT, gabon INTEGER);
CREATE TABLE substdepends (_id INTEGER PRIMARY KEY, subst_idx INTEGER, contain_idx INTEGER);
CREATE TABLE tradenames (_id INTEGER PRIMARY KEY, name TEXT, name_sufix TEXT, name_sort INTEGER, gabon INTEGER);
CREATE TABLE items (_id INTEGER PRIMARY KEY, tradename_idx INTEGER, subst_idx INTEGER, firm_idx INTEGER, form_idx INTEGER,
    dose TEXT, contents_idx INTEGER, pack TEXT, status_idx INTEGER, retailprice REAL, warning INTEGER, abn_st INTEGER,
    rp_st INTEGER, lz INTEGER, gabon INTEGER);
CREATE TABLE items_descs (_id INTEGER PRIMARY KEY, item_idx INTEGER, desc_idx INTEGER);
CREATE TABLE items_atc (_id INTEGER PRIMARY KEY, item_idx INTEGER, atc_idx TEXT);
CREATE TABLE items_pg (_id INTEGER PRIMARY KEY, item_idx INTEGER, pharmagrp_idx INTEGER, sort INTEGER);
CREATE TABLE refunds (_id INTEGER PRIMARY KEY, item_idx INTEGER, decree_idx INTEGER, decree_no TEXT, refund_kind INTEGER,
    disease_idx INTEGER, ref_limit REAL, ref_price REAL);
CREATE TABLE items_numbers (_id INTEGER PRIMARY KEY, item_idx INTEGER, ean13 TEXT);
CREATE TABLE deltab (_id INTEGER PRIMARY KEY, tabname TEXT, idname TEXT, priority INTEGER);
CREATE TABLE rp_names (_id INTEGER PRIMARY KEY, name TEXT, name_short TEXT, name_info TEXT);
CREATE TABLE refund_kind_names (_id INTEGER PRIMARY KEY, shortname TEXT, name TEXT);
CREATE TABLE banners (_id INTEGER PRIMARY KEY, tradenames TEXT, substances TEXT, banner_kind INTEGER, image_kind INTEGER,
    url TEXT, description TEXT, image BLOB);
CREATE TABLE items_promo (_id INTEGER PRIMARY KEY, item_idx INTEGER, subst_idx INTEGER);
