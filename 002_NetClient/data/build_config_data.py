#!/usr/bin/env python3
"""Builds the game's config data into a data folder (the engine stand-in's Engine.DataRoot).

  python3 002_NetClient/data/build_config_data.py --out <data folder> [--region EN]

Writes
  <out>/Data/StreamingAssets/CatConfigData_<region>.unity3d
      the SQLite config database CatConfigDataMgr opens (DataService looks in
      Application.persistentDataPath, then Application.streamingAssetsPath). Its schema is made
      from the game's table classes in 002_NetClient/src: every class deriving
      CatConfigDataBase<T> or implementing IDirectSQLiteData gets a table named after it. A class
      with OnGetValue gets its columns in the order OnGetValue reads them (SQLite3.ColumnInt ->
      integer, ColumnDouble -> real, ColumnString -> text), named after the member each column is
      read into; any other class gets one column per public field. The [PrimaryKey] member is
      the primary key. Rows come from data/config/<Table>.tsv (first line: column names; cells a
      row leaves out take the empty value of their type; an enum read by name, its first member).
  <out>/Resources/<name>.txt
      the text tables of data/refdata (RefDataMgr's tables and the language text), where the
      engine stand-in's Resources and AssetBundle loads read text assets.
  <out>/Assets/<Type>/<name>.json
      the data of the assets a job needs (a dungeon's navigation mesh, a skill's hits, an animator
      controller's states): a copy of data/assets, which the engine stand-in's asset loads read.
  <out>/Data/StreamingAssets/InstallAssetBundle/android/assetversion.txt
      the list of the bundles installed with the game: those that hold the text tables
      (refdata_<region> and language, the names LocalAssetMgr loads them from) and those named in
      data/installed_bundles.txt (the UI, scene and model bundles the game loads its prefabs
      from), which RefAssetVersionMgr reads when the installed bundles are in use.
"""
import argparse
import glob
import os
import re
import shutil
import sqlite3
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
SRC = os.path.join(HERE, '..', 'src')

COLUMN_TYPES = {'ColumnInt': 'integer', 'ColumnDouble': 'real', 'ColumnString': 'text'}
INT_TYPES = {'int', 'Int32', 'long', 'Int64', 'short', 'byte', 'uint', 'ushort', 'bool', 'Boolean'}
REAL_TYPES = {'float', 'double', 'Single', 'Double'}

LITERAL_RE = re.compile(r'//[^\n]*|/\*.*?\*/|@"(?:[^"]|"")*"|"(?:\\.|[^"\\\n])*"|\'(?:\\.|[^\'\\\n])*\'', re.S)


def strip_code(text):
    """The source with comments removed and string/char literals emptied, so braces count true."""
    return LITERAL_RE.sub(lambda m: '' if m.group(0)[0] == '/' else '""', text)


def block_end(text, open_index):
    """Index just past the brace that closes the one at open_index."""
    depth = 0
    for k in range(open_index, len(text)):
        if text[k] == '{':
            depth += 1
        elif text[k] == '}':
            depth -= 1
            if depth == 0:
                return k + 1
    raise ValueError('unbalanced braces')


def top_level(body):
    """The parts of a class body outside nested braces (field declarations live there)."""
    parts, depth, start = [], 0, 0
    for k, c in enumerate(body):
        if c == '{':
            if depth == 0:
                parts.append(body[start:k])
            depth += 1
        elif c == '}':
            depth -= 1
            if depth == 0:
                start = k + 1
    parts.append(body[start:])
    return ';'.join(parts)


CLASS_RE = re.compile(r'\b(class|struct|enum)\s+(\w+)\s*(<[^>{]*>)?\s*(:[^{]*)?\{')
FIELD_RE = re.compile(r'(\[[^\]]*\]\s*)*\bpublic\s+(?!static\b|const\b|readonly\b|override\b|virtual\b|abstract\b|event\b|class\b|enum\b|struct\b|delegate\b)([\w.<>\[\], ]+?)\s+(\w+)\s*(=[^;]*)?$')


class TableClass:
    def __init__(self, name):
        self.name = name
        self.fields = []          # (name, type, is_pk) in declaration order
        self.reads = {}           # column index -> (kind, target)
        self.has_reader = False


def scan_sources():
    tables, enums = {}, {}
    for path in sorted(glob.glob(os.path.join(SRC, '**', '*.cs'), recursive=True)):
        code = strip_code(open(path, encoding='utf-8-sig').read())
        for m in CLASS_RE.finditer(code):
            kind, name, bases = m.group(1), m.group(2), m.group(4) or ''
            start = m.end() - 1
            end = block_end(code, start)
            body = code[start + 1:end - 1]
            if kind == 'enum':
                members = [p.split('=')[0].strip() for p in body.split(',')]
                enums.setdefault(name, [x for x in members if re.match(r'^\w+$', x)])
                continue
            is_table = ('CatConfigDataBase<' in bases or 'IDirectSQLiteData' in bases)
            if not is_table and name not in tables:
                continue
            table = tables.setdefault(name, TableClass(name))
            for decl in top_level(body).split(';'):
                decl = decl.strip()
                fm = FIELD_RE.search(decl)
                if fm:
                    attrs = decl[:fm.start(2)]
                    ftype = fm.group(2).strip()
                    if '(' in decl[fm.start(2):] or ftype in ('', 'new'):
                        continue
                    table.fields.append((fm.group(3), ftype, 'PrimaryKey' in attrs))
            r = re.search(r'\bvoid\s+OnGetValue\s*\([^)]*\)\s*\{', body)
            if r:
                rbody = body[r.end() - 1:block_end(body, r.end() - 1)]
                table.has_reader = True
                for stmt in rbody.strip('{}').split(';'):
                    for cm in re.finditer(r'SQLite3\.(Column\w+)\s*\(\s*stmt\s*,\s*(\d+)\s*\)', stmt):
                        ref = re.search(r'\bref\s+(?:this\.)?(\w+)', stmt)
                        lhs = re.match(r'\s*(?:[\w.<>\[\]]+\s+)?(?:this\.)?(\w+)\s*=[^=]', stmt)
                        target = ref.group(1) if ref else (lhs.group(1) if lhs else None)
                        table.reads.setdefault(int(cm.group(2)), (cm.group(1), target))
    return tables, enums


def schema(table):
    """[(column, sql type, field type, is_pk)] in table order."""
    field_types = {f: t for f, t, _ in table.fields}
    pk = [f for f, _, is_pk in table.fields if is_pk]
    pk = pk[0] if pk else None
    cols, seen = [], set()
    if table.has_reader:
        if not table.reads:
            return []
        for index in range(max(table.reads) + 1):
            kind, target = table.reads.get(index, ('ColumnString', None))
            name = target or 'column%d' % index
            while name.lower() in seen:
                name += '_%d' % index
            seen.add(name.lower())
            cols.append((name, COLUMN_TYPES.get(kind, 'text'), field_types.get(target, ''), name == pk))
    else:
        for f, t, is_pk in table.fields:
            base = t.split('.')[-1]
            sql = 'integer' if base in INT_TYPES else 'real' if base in REAL_TYPES else 'text'
            cols.append((f, sql, t, is_pk))
    return cols


def empty_value(sql_type, field_type, enums):
    """What a cell a row leaves out holds: 0, empty text, or for an enum read by name (a text
    column) the enum's first member, so Enum.Parse accepts it."""
    if sql_type in ('integer', 'real'):
        return 0
    base = field_type.split('.')[-1]
    if base in enums and enums[base]:
        return enums[base][0]
    return ''


def cell_value(text, sql_type):
    if sql_type == 'integer' and re.match(r'^-?\d+$', text):
        return int(text)
    if sql_type == 'real' and re.match(r'^-?\d+(\.\d*)?([eE]-?\d+)?$', text):
        return float(text)
    return text


def read_tsv(path):
    rows = []
    for line in open(path, encoding='utf-8'):
        line = line.rstrip('\r\n')
        if line.strip() == '' or line.startswith('#'):
            continue
        rows.append(line.split('\t'))
    return rows[0], rows[1:]


def build_database(db_path, tables, enums):
    if os.path.exists(db_path):
        os.remove(db_path)
    con = sqlite3.connect(db_path)
    schemas = {}
    for name in sorted(tables):
        cols = schema(tables[name])
        if not cols:
            continue
        schemas[name] = cols
        defs = ', '.join('"%s" %s%s' % (c, t, ' primary key not null' if pk else '') for c, t, _, pk in cols)
        con.execute('create table "%s" (%s)' % (name, defs))
    for path in sorted(glob.glob(os.path.join(HERE, 'config', '*.tsv'))):
        name = os.path.splitext(os.path.basename(path))[0]
        if name not in schemas:
            sys.exit('%s: no table class %s in src' % (path, name))
        cols = schemas[name]
        by_name = {c.lower(): i for i, (c, _, _, _) in enumerate(cols)}
        header, rows = read_tsv(path)
        for h in header:
            if h.lower() not in by_name:
                sys.exit('%s: %s has no column %s' % (path, name, h))
        sql = 'insert into "%s" (%s) values (%s)' % (name, ', '.join('"%s"' % c for c, _, _, _ in cols), ', '.join('?' * len(cols)))
        for row in rows:
            values = [empty_value(t, ft, enums) for _, t, ft, _ in cols]
            for h, cell in zip(header, row):
                i = by_name[h.lower()]
                values[i] = cell_value(cell, cols[i][1])
            con.execute(sql, values)
    con.commit()
    con.close()
    return schemas


def copy_text_tables(out):
    dest = os.path.join(out, 'Resources')
    os.makedirs(dest, exist_ok=True)
    names = []
    for path in sorted(glob.glob(os.path.join(HERE, 'refdata', '*.txt'))):
        lines = open(path, encoding='utf-8').read().split('\n')
        if len(lines) < 3 or not lines[2].strip():
            sys.exit('%s: line 3 must name the columns' % path)
        shutil.copyfile(path, os.path.join(dest, os.path.basename(path)))
        names.append(os.path.basename(path))
    return names


def write_install_list(out, region):
    folder = os.path.join(out, 'Data', 'StreamingAssets', 'InstallAssetBundle', 'android')
    os.makedirs(folder, exist_ok=True)
    rows = ['资源\t版本\t优先级\t大小\t校验', 'string\tint\tint\tint\tstring', 'Path\tVersion\tPriority\tSize\tCrc']
    bundles = ['refdata_%s.7z' % region, 'language.7z']
    listed = os.path.join(HERE, 'installed_bundles.txt')
    if os.path.exists(listed):
        for line in open(listed, encoding='utf-8'):
            line = line.strip()
            if line and not line.startswith('#') and line not in bundles:
                bundles.append(line)
    for bundle in bundles:
        rows.append('%s\t1\t0\t0\t' % bundle)
    path = os.path.join(folder, 'assetversion.txt')
    with open(path, 'w', encoding='utf-8') as f:
        f.write('\n'.join(rows) + '\n')
    return path


def main():
    parser = argparse.ArgumentParser(description='Builds the config database and text tables into a data folder.')
    parser.add_argument('--out', required=True, help='the data folder (Engine.DataRoot)')
    parser.add_argument('--region', default='EN', help='release region; the database is CatConfigData_<region>.unity3d')
    args = parser.parse_args()

    tables, enums = scan_sources()
    db_dir = os.path.join(args.out, 'Data', 'StreamingAssets')
    os.makedirs(db_dir, exist_ok=True)
    db_path = os.path.join(db_dir, 'CatConfigData_%s.unity3d' % args.region)
    schemas = build_database(db_path, tables, enums)
    texts = copy_text_tables(args.out)
    write_install_list(args.out, args.region)
    assets = os.path.join(HERE, 'assets')
    if os.path.isdir(assets):
        shutil.copytree(assets, os.path.join(args.out, 'Assets'), dirs_exist_ok=True)
    print('%s: %d tables; %s: %d text tables' % (db_path, len(schemas), os.path.join(args.out, 'Resources'), len(texts)))


if __name__ == '__main__':
    main()
