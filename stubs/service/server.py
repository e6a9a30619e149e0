#!/usr/bin/env python3
"""Stand-in for the online conversion service, which can't be had here: the calls that
ApiController makes, answered on a loopback port (python3 stubs/service/server.py [port], 8765 by
default), with the accounts of accounts.json beside it.

Converting documents is a renderer's work that no package here does: a "converted" result is only
a plain stand-in, the uploaded bytes handed back as a file of the requested extension. Every
account is answered as unpaid (subscribed false): this is the billing side. The status codes are
read from the client's one table of them, Messages.cs.
"""
import email.parser
import email.policy
import json
import os
import re
import secrets
import sys
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, '..', '..', 'Controllers', 'src', 'Controllers', 'Messages.cs')) as f:
    CODE = {name: int(code) for code, name in re.findall(r'\{ (\d+), (\w+) \}', f.read())}
with open(os.path.join(HERE, 'accounts.json')) as f:
    ACCOUNTS = {account['username']: account for account in json.load(f)}

# The free account's rules: conversions a week, and one conversion at a time.
WEEKLY_CONVERSIONS = 10
WEEK = 7 * 24 * 3600
# A conversion type is "2" and the result's extension; 2UPLOAD stores the file instead.
EXTENSIONS = {'doc', 'docx', 'xls', 'xlsx', 'ppt', 'pptx', 'odt', 'ods', 'odp', 'txt', 'html', 'jpg', 'png', 'tiff', 'xps'}

lock = threading.Lock()
tokens = {}        # token -> username
files = {}         # id -> uploaded file: owner, data, conversion
results = {}       # id -> converted file: owner, parent, data
conversions = {}   # username -> times of the conversions asked for


class Refused(Exception):
    pass


def user_of(fields):
    username = tokens.get(fields.get('token'))
    if username is None:
        raise Refused('InvalidUserToken')
    return username


def file_of(fields, username, key='id'):
    file = files.get(fields.get(key))
    if file is None or file['owner'] != username:
        raise Refused('InvalidParametars')
    return file


def authenticate(fields):
    account = ACCOUNTS.get(fields.get('username'))
    if not fields.get('clientKey') or account is None or account['password'] != fields.get('password'):
        raise Refused('InvalidParametars')
    token = secrets.token_hex(16)
    tokens[token] = account['username']
    return {'token': token, 'user': {'email': account['username'], 'name': account['name'], 'subscribed': False}}


def invalidate_token(fields):
    user_of(fields)
    del tokens[fields['token']]
    return {}


def get_user_info(fields):
    return {'userInfo': {'conversionsLeft': WEEKLY_CONVERSIONS - len(recent_conversions(user_of(fields)))}}


def recent_conversions(username):
    conversions[username] = [t for t in conversions.get(username, []) if t > time.time() - WEEK]
    return conversions[username]


def upload_file(fields):
    username = user_of(fields)
    if 'file' not in fields:
        raise Refused('InvalidParametars')
    file_id = secrets.token_hex(8)
    files[file_id] = {'owner': username, 'data': fields['file'], 'conversion': None}
    return {'file': {'id': file_id}}


def convert_file(fields):
    username = user_of(fields)
    file = file_of(fields, username)
    kind = fields.get('conversionType', '')
    # an upload-only file stays in the account's storage, unconverted
    if kind == '2UPLOAD':
        return {}
    if not kind.startswith('2') or kind[1:].lower() not in EXTENSIONS:
        raise Refused('InvalidParametars')
    if len(recent_conversions(username)) >= WEEKLY_CONVERSIONS:
        raise Refused('ConversionsLimitExceeded')
    if any(f['owner'] == username and f['conversion'] and not f['conversion']['reported'] for f in files.values()):
        raise Refused('SimultaneousConversionsLimitExceeded')
    conversions[username].append(time.time())
    data = file['data']
    # a file that is not a PDF fails; a PDF with no font in it is scanned and needs OCR
    state = 'ConversionFailed' if not data.startswith(b'%PDF') else 'ConversionSucceeded' if b'/Font' in data else 'ConversionRequiresOCR'
    file['conversion'] = {'type': kind, 'state': state, 'polls': 0, 'reported': False}
    return {}


def get_conversion_status(fields):
    username = user_of(fields)
    file = file_of(fields, username, 'fileId')
    conversion = file['conversion']
    if conversion is None or conversion['type'] != fields.get('conversionType'):
        raise Refused('InvalidParametars')
    # not finished on the first request, finished on a later one
    conversion['polls'] += 1
    if conversion['polls'] == 1:
        return {'conversionStatus': CODE['ConversionStarted']}
    conversion['reported'] = True
    answer = {'conversionStatus': CODE[conversion['state']]}
    if conversion['state'] == 'ConversionSucceeded':
        result_id = secrets.token_hex(8)
        results[result_id] = {'owner': username, 'parent': fields['fileId'], 'data': file['data']}
        answer['conversion'] = {'id': result_id, 'parentId': fields['fileId'], 'extension': conversion['type'][1:].lower()}
    return answer


def delete_file(fields):
    username = user_of(fields)
    file_of(fields, username)
    del files[fields['id']]
    for result_id in [i for i, r in results.items() if r['parent'] == fields['id']]:
        del results[result_id]
    return {}


CALLS = {'/authenticate': authenticate, '/invalidateToken': invalidate_token, '/getUserInfo': get_user_info,
         '/uploadFile': upload_file, '/convertFile': convert_file, '/getConversionStatus': get_conversion_status,
         '/deleteFile': delete_file}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        fields = self.fields(body)
        path = '/' + self.path.rsplit('/', 1)[-1]
        with lock:
            if path == '/downloadFile':
                return self.download(fields)
            call = CALLS.get(path)
            if call is None:
                return self.send_error(404)
            try:
                answer = dict(call(fields), status=CODE['OK'])
            except Refused as refusal:
                answer = {'status': CODE[str(refusal)]}
        self.reply(json.dumps(answer).encode(), 'application/json')

    def fields(self, body):
        kind = self.headers.get('Content-Type', '')
        if kind.startswith('multipart/form-data'):
            message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(b'Content-Type: ' + kind.encode() + b'\r\n\r\n' + body)
            return {part.get_param('name', header='content-disposition'): part.get_payload(decode=True) if part.get_filename() else part.get_content()
                    for part in message.iter_parts()}
        return {key: values[0] for key, values in parse_qs(body.decode(), keep_blank_values=True).items()}

    def download(self, fields):
        try:
            result = results.get(fields.get('id'))
            if result is None or result['owner'] != user_of(fields):
                raise Refused('InvalidParametars')
            self.reply(result['data'], 'application/octet-stream')
        except Refused as refusal:
            self.reply(json.dumps({'status': CODE[str(refusal)]}).encode(), 'application/json')

    def reply(self, data, kind):
        self.send_response(200)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == '__main__':
    server = ThreadingHTTPServer(('localhost', int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler)
    print('conversion service stand-in on port %d' % server.server_address[1], flush=True)
    server.serve_forever()
