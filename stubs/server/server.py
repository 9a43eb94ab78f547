#!/usr/bin/env python3
"""Stand-in for the backup service's hosts, which can't be had here.

It answers what the client calls on them: the SOAP services smsExternalService, smsUserService
and ioService (gzip SOAP 1.1 over HTTPS, client certificates issued by getCertificate), the JSON
modes of external.php/setup.php, the /sg/v1/status/hostname.php probes and software-update
downloads. All state (accounts from stubs/accounts.json, clients and certificates, devices and
rules, per-device file trees, transactions, ShuttleDrives, billing, logs, metrics) is kept under a
data folder and every answer is computed from it. Billing answers unpaid unless a test's own admin
call sets an account paid. Started by stubs/start; README "Stand-ins (stubs/)" describes it.
"""
import base64, datetime, gzip, hashlib, http.server, json, os, shutil, socket, ssl, subprocess
import sys, tempfile, threading, time, traceback, urllib.parse, uuid
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.environ.get('STUB_DATA', os.path.join(HERE, 'data'))
CA = os.environ.get('STUB_CA', os.path.join(HERE, 'ca'))
ACCOUNTS = os.environ.get('STUB_ACCOUNTS', os.path.join(HERE, '..', 'accounts.json'))
HTTPS_PORT = int(os.environ.get('STUB_HTTPS_PORT', '443'))
HTTP_PORT = int(os.environ.get('STUB_HTTP_PORT', '80'))
ADMIN_PORT = int(os.environ.get('STUB_ADMIN_PORT', '8780'))

SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'
SMS_NS = 'http://sms.p.backup-cloud.example/sms/v1_1'
SMS_HOST_NS = 'http://sms.p.backup-host.example/sms/v1_1'
IO_NS = 'http://io.p.cloud-files.example/io/v1_1'
IO_DATA_NS = 'http://io.p.files-host.example/io/v1_1'
# Namespace of each response wrapper that is not the operation's contract namespace.
WRAPPER_NS = {'getDeviceList': SMS_HOST_NS, 'setDeviceBackupRules': SMS_HOST_NS, 'addShuttleDrive': SMS_HOST_NS,
              'getShuttleDriveList': SMS_HOST_NS, 'addShuttleDriveFile': SMS_HOST_NS, 'writeFile': IO_DATA_NS,
              'writeTransaction': IO_DATA_NS, 'getFileList': IO_DATA_NS}
# addShuttleDrive answers with the setDeviceBackupRules response contract.
RESPONSE = {'addShuttleDrive': 'setDeviceBackupRulesResponse'}
DEVICE_TYPES = ['ANDROID_SYSTEM', 'ANDROID_REMOVABLE', 'IOS_SYSTEM', 'IOS_REMOVABLE', 'JAVA', 'LINUX',
                'OSX_SYSTEM', 'OSX_FIXED', 'OSX_REMOVABLE', 'ONLINE', 'WINDOWS_SYSTEM', 'WINDOWS_FIXED',
                'WINDOWS_REMOVABLE']
SHUTTLE_STATUS = ['NULL', 'NEW', 'SHIP', 'USER', 'MM', 'COMPLETE', 'ERROR']

LOCK = threading.RLock()
state = {}


class Fault(Exception):
    """A fault of the called service: the value of smsFaultType or ioFaultType."""


# ---------------------------------------------------------------- state on disk

def load_state():
    global state
    try:
        with open(os.path.join(DATA, 'state.json')) as f:
            state = json.load(f)
    except FileNotFoundError:
        state = {}
    for key in ('accounts', 'clients', 'devices', 'transactions', 'shuttleDrives', 'autoLogins'):
        state.setdefault(key, {})
    for key in ('logs', 'metrics', 'callbacks', 'wizardTracking'):
        state.setdefault(key, [])


def save_state():
    os.makedirs(DATA, exist_ok=True)
    tmp = os.path.join(DATA, 'state.json.tmp')
    with open(tmp, 'w') as f:
        json.dump(state, f, indent=1)
    os.replace(tmp, os.path.join(DATA, 'state.json'))


def account_file():
    with open(ACCOUNTS) as f:
        return json.load(f)['accounts']


def account(account_id):
    """The account's data-file entry merged with its server-side state."""
    entry = next((a for a in account_file() if a['accountId'] == account_id), None)
    if entry is None:
        raise Fault('AccountDoesNotExist')
    st = state['accounts'].setdefault(account_id, {'paid': False, 'disabled': bool(entry.get('disabled')),
                                                   'billing': None, 'shipping': None, 'messages': []})
    return entry, st


def now_iso(t=None):
    t = time.time() if t is None else t
    return datetime.datetime.fromtimestamp(t, datetime.timezone.utc).strftime('%Y-%m-%dT%H:%M:%S.%fZ')


def parse_time(text):
    """xs:dateTime as sent by XmlSerializer; no offset means UTC."""
    text = text.strip().replace('Z', '+00:00')
    if '.' in text:  # Python takes at most 6 fraction digits
        head, rest = text.split('.', 1)
        digits = len(rest) - len(rest.lstrip('0123456789'))
        text = head + '.' + rest[:min(digits, 6)] + rest[digits:]
    t = datetime.datetime.fromisoformat(text)
    if t.tzinfo is None:
        t = t.replace(tzinfo=datetime.timezone.utc)
    return t.timestamp()


# ---------------------------------------------------------------- callers and devices

def caller(cert_der):
    """The client (and its account) whose certificate this connection presented."""
    if not cert_der:
        raise Fault('CertificateInvalid')
    fp = hashlib.sha256(cert_der).hexdigest()
    client = next((c for c in state['clients'].values() if c['fingerprint'] == fp), None)
    if client is None or client['revoked']:
        raise Fault('CertificateInvalid')
    entry, st = account(client['accountId'])
    if st['disabled']:
        raise Fault('AccountDisabled')
    return client


def device(client, device_id):
    dev = state['devices'].get(device_id or '')
    if dev is None or dev['accountId'] != client['accountId']:
        raise Fault('DeviceDoesNotExist')
    if dev['removed']:
        raise Fault('DeviceRemoved')
    return dev


def device_root(device_id):
    return os.path.join(DATA, 'files', device_id)


def local_path(device_id, path):
    parts = [p for p in (path or '/').replace('\\', '/').split('/') if p != '']
    if any(p in ('.', '..') or '\0' in p for p in parts):
        raise Fault('FileNameInvalid')
    return os.path.join(device_root(device_id), *parts)


def etag(full):
    if os.path.isdir(full):
        return ''
    h = hashlib.md5()
    with open(full, 'rb') as f:
        for block in iter(lambda: f.read(1 << 20), b''):
            h.update(block)
    return h.hexdigest()


def existing(device_id, path):
    full = local_path(device_id, path)
    if not os.path.exists(full) and full != device_root(device_id):
        raise Fault('FileNotFound')
    os.makedirs(device_root(device_id), exist_ok=True)
    return full


def check_etag(full, tag):
    """An eTag the client sends must still name the server's copy."""
    if tag and os.path.isfile(full) and etag(full) != tag:
        raise Fault('FileModified')


def touched(device_id):
    state['devices'][device_id]['lastUpdate'] = time.time()


def file_info(device_id, full):
    st = os.stat(full)
    folder = os.path.isdir(full)
    name = '' if full == device_root(device_id) else os.path.basename(full)
    return [('fileName', name), ('fileSize', 0 if folder else st.st_size), ('fileModifyTime', now_iso(st.st_mtime)),
            ('fileType', 'Folder' if folder else 'File'), ('eTag', etag(full))]


def device_totals(device_id):
    size = count = 0
    for folder, _, names in os.walk(device_root(device_id)):
        for n in names:
            size += os.path.getsize(os.path.join(folder, n))
            count += 1
    return size, count


def device_info(dev_id):
    dev = state['devices'][dev_id]
    size, count = device_totals(dev_id)
    return [('deviceId', dev_id), ('deviceName', dev['name']), ('deviceType', dev['type']),
            ('deviceLastUpdate', now_iso(dev['lastUpdate'])), ('deviceSizeBytes', size), ('deviceFileCount', count)]


def account_devices(client):
    return [d for d, v in state['devices'].items() if v['accountId'] == client['accountId'] and not v['removed']]


def run(*args):
    r = subprocess.run(args, capture_output=True)
    if r.returncode != 0:
        raise Fault('FileIO')


# ---------------------------------------------------------------- SOAP messages

def local(tag):
    return tag.rsplit('}', 1)[-1]


def child(el, name):
    return next((c for c in el if local(c.tag) == name), None)


def text(el, name, default=None):
    c = child(el, name)
    return default if c is None or c.get('{http://www.w3.org/2001/XMLSchema-instance}nil') == 'true' else (c.text or '')


def to_value(el):
    """An element as a value: its text, or a dict of its children (a repeated name gives a list)."""
    if len(el) == 0:
        return el.text or ''
    d = {}
    for c in el:
        d.setdefault(local(c.tag), []).append(to_value(c))
    return {k: v[0] if len(v) == 1 else v for k, v in d.items()}


def items(el, name):
    """An array parameter: one <name> wrapping its items (XmlArray), or repeated <name> elements."""
    found = [c for c in el if local(c.tag) == name]
    if len(found) == 1 and not len(found[0]) and not (found[0].text or '').strip():
        return []
    if len(found) == 1 and len(found[0]) and len({local(c.tag) for c in found[0]}) == 1:
        return [to_value(c) for c in found[0]]
    return [to_value(c) for c in found]


def xml(name, value):
    if value is None:
        return ''
    if isinstance(value, bool):
        value = 'true' if value else 'false'
    elif isinstance(value, (bytes, bytearray)):
        value = base64.b64encode(value).decode()
    elif isinstance(value, list):  # ordered (name, value) pairs
        return '<%s>%s</%s>' % (name, ''.join(xml(n, v) for n, v in value), name)
    elif isinstance(value, dict):
        return '<%s>%s</%s>' % (name, ''.join(xml(n, v) for n, v in value.items()), name)
    return '<%s>%s</%s>' % (name, escape(str(value)), name)


def array(item_name, values):
    """An XmlArray: a wrapper element holding one <item_name> per value."""
    return [(item_name, v) for v in values]


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><s:Envelope xmlns:s="%s"><s:Body>%s</s:Body></s:Envelope>'
            % (SOAP, body)).encode()


def soap_reply(op, ns, parts):
    """Parts and wrapped members are qualified by the wrapper's namespace, as Mono's client reads
    them (it writes them so too, whatever Namespace the message contract gives)."""
    body = ''.join(xml('m:' + n, v) for n, v in parts)
    name = RESPONSE.get(op, op + 'Response')
    return envelope('<m:%s xmlns:m="%s">%s</m:%s>' % (name, WRAPPER_NS.get(op, ns), body, name))


def soap_fault(ns, code, detail_name):
    return envelope('<s:Fault><faultcode>s:Client</faultcode><faultstring>%s</faultstring><detail>'
                    '<%s xmlns="%s">%s</%s></detail></s:Fault>' % (code, detail_name, ns, code, detail_name))


# ---------------------------------------------------------------- smsUserService

def op_getCertificate(req, cert):
    email, password = text(req, 'emailAddress', ''), text(req, 'password', '')
    entry = next((a for a in account_file() if a['email'].lower() == email.lower()), None)
    if entry is None:
        raise Fault('AccountDoesNotExist')
    if entry['password'] != password:
        raise Fault('AuthenticationFailed')
    _, st = account(entry['accountId'])
    if st['disabled']:
        raise Fault('AccountDisabled')
    client_id = text(req, 'clientId')
    old = state['clients'].get(client_id or '')
    if old is None or old['accountId'] != entry['accountId']:
        client_id = str(uuid.uuid4())
    pkcs12, der = issue_certificate(client_id)
    state['clients'][client_id] = {'clientId': client_id, 'accountId': entry['accountId'], 'name': text(req, 'clientName', ''),
                                   'fingerprint': hashlib.sha256(der).hexdigest(), 'revoked': False, 'issued': now_iso()}
    return [('certificateInfo', [('clientId', client_id), ('accountId', entry['accountId']), ('pkcs12', pkcs12)])]


def issue_certificate(client_id):
    """A client certificate signed by the stand-in's CA: PKCS#12 with its key, empty password."""
    with tempfile.TemporaryDirectory() as tmp:
        key, csr, crt, ext, p12 = (os.path.join(tmp, n) for n in ('k.pem', 'r.csr', 'c.pem', 'ext', 'c.p12'))
        with open(ext, 'w') as f:
            f.write('basicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=clientAuth\n')
        run('openssl', 'req', '-new', '-newkey', 'rsa:2048', '-nodes', '-keyout', key, '-out', csr, '-subj', '/CN=' + client_id)
        run('openssl', 'x509', '-req', '-in', csr, '-CA', os.path.join(CA, 'ca.crt'), '-CAkey', os.path.join(CA, 'ca.key'),
            '-CAcreateserial', '-CAserial', os.path.join(tmp, 'serial'), '-days', '3650', '-sha256', '-extfile', ext, '-out', crt)
        run('openssl', 'pkcs12', '-export', '-inkey', key, '-in', crt, '-passout', 'pass:', '-keypbe', 'PBE-SHA1-3DES',
            '-certpbe', 'PBE-SHA1-3DES', '-macalg', 'sha1', '-out', p12)
        with open(p12, 'rb') as f, open(crt) as c:
            return f.read(), ssl.PEM_cert_to_DER_cert(c.read())


def op_echoTest(req, cert):
    return [('echoTestResponse', text(req, 'message', ''))]


# ---------------------------------------------------------------- smsExternalService

def op_setDevice(req, cert):
    client = caller(cert)
    dev_id, name, kind = text(req, 'deviceId'), text(req, 'deviceName', ''), text(req, 'deviceType', 'WINDOWS_FIXED')
    if text(req, 'create') == 'true':
        if not dev_id or dev_id in state['devices']:
            dev_id = str(uuid.uuid4())
        state['devices'][dev_id] = {'accountId': client['accountId'], 'name': name, 'type': kind, 'created': time.time(),
                                    'lastUpdate': time.time(), 'removed': False, 'rules': [], 'rulesUpdate': 0}
        os.makedirs(device_root(dev_id), exist_ok=True)
    else:
        dev = device(client, dev_id)
        dev.update(name=name, type=kind, lastUpdate=time.time())
    return [('deviceId', dev_id)]


def op_removeDevice(req, cert):
    dev = device(caller(cert), text(req, 'deviceId'))
    dev['removed'] = True
    return [('success', True)]


def op_getDeviceList(req, cert):
    client = caller(cert)
    return [('deviceList', array('deviceInfo', [device_info(d) for d in account_devices(client)]))]


def op_setDeviceBackupRules(req, cert):
    dev = device(caller(cert), text(req, 'deviceId'))
    dev['rules'] = items(req, 'fscrList')
    dev['rulesUpdate'] = int(time.time())
    return [('success', True)]


def op_getBillingInfo(req, cert):
    _, st = account(caller(cert)['accountId'])
    return [('billingInfo', st['billing'])]


def op_setBillingInfo(req, cert):
    _, st = account(caller(cert)['accountId'])
    info = to_value(child(req, 'billingInfo'))
    card = info.get('creditCardInfo') if isinstance(info, dict) else None
    # The stand-in takes no payments: a card is refused unless a test set the account paid.
    if not st['paid'] or not isinstance(card, dict) or not card.get('ccnum'):
        raise Fault('BillingInfoInvalid')
    st['billing'] = info
    return [('success', True)]


def op_getDefaultShippingAddress(req, cert):
    _, st = account(caller(cert)['accountId'])
    billing = st['billing'] or {}
    return [('shippingAddress', st['shipping'] or billing.get('billingAddress') or None)]


def op_addShuttleDrive(req, cert):
    client = caller(cert)
    _, st = account(client['accountId'])
    address = to_value(child(req, 'shippingAddress')) if child(req, 'shippingAddress') is not None else None
    if not address_valid(address):
        raise Fault('AddressDoesNotExist')
    if st['billing'] is None:  # a ShuttleDrive is paid for: unpaid accounts are refused
        raise Fault('BillingInfoInvalid')
    devices = [str(d) for d in items(req, 'deviceIdList')]
    for d in devices:
        device(client, d)
    sd_id = str(uuid.uuid4())
    state['shuttleDrives'][sd_id] = {'accountId': client['accountId'], 'driveId': str(uuid.uuid4()), 'status': 'NEW',
                                     'trackingOut': '', 'trackingIn': '', 'address': address,
                                     'devices': {d: {'loaded': False, 'files': {}} for d in devices}}
    st['shipping'] = address
    return [('success', True)]


def address_valid(address):
    """A shipping address needs its street, city, postal code and country filled in."""
    if not isinstance(address, dict):
        return False
    return all(isinstance(address.get(k), str) and address[k].strip() for k in ('address1', 'city', 'zip', 'country'))


def op_getShuttleDriveList(req, cert):
    client = caller(cert)
    drives = []
    for sd_id, sd in state['shuttleDrives'].items():
        if sd['accountId'] == client['accountId']:
            devs = [[('deviceId', d), ('deviceName', state['devices'][d]['name']), ('deviceLoaded', v['loaded'])]
                    for d, v in sd['devices'].items()]
            drives.append([('shuttleDriveId', sd_id), ('driveId', sd['driveId']), ('deviceList', array('device', devs))])
    return [('shuttleDriveList', array('shuttleDriveInfo', drives))]


def shuttle_device(client, req):
    sd = state['shuttleDrives'].get(text(req, 'shuttleDriveId', ''))
    if sd is None or sd['accountId'] != client['accountId']:
        return None
    return sd['devices'].get(text(req, 'deviceId', ''))


def op_addShuttleDriveFile(req, cert):
    entry = shuttle_device(caller(cert), req)
    if entry is None:
        raise Fault('DeviceDoesNotExist')
    index = text(req, 'fileIndex', '0')
    if index not in entry['files']:
        entry['files'][index] = {'aesKey': base64.b64encode(os.urandom(32)).decode(), 'loaded': False}
    return [('aesKey', base64.b64decode(entry['files'][index]['aesKey']))]


def op_setShuttleDriveFileLoaded(req, cert):
    entry = shuttle_device(caller(cert), req)
    index = text(req, 'fileIndex', '0')
    if entry is None or index not in entry['files']:
        return [('success', False)]
    entry['files'][index]['loaded'] = True
    entry['loaded'] = True
    return [('success', True)]


def op_getAccountInfo(req, cert):
    entry, st = account(caller(cert)['accountId'])
    return [('accountInfo', [('email', entry['email']), ('firstName', entry['firstName']), ('lastName', entry['lastName']),
                             ('signupDate', entry['signupDate']), ('planSizeGB', entry['planSizeGB']),
                             ('shuttleDriveProhibited', bool(entry.get('shuttleDriveProhibited'))),
                             ('shuttleDriveBillingInfoRequired', st['billing'] is None)])]


def op_autoLogin(req, cert):
    client = caller(cert)
    token = base64.urlsafe_b64encode(os.urandom(24)).decode()
    state['autoLogins'][token] = {'accountId': client['accountId'], 'location': text(req, 'location', ''), 'time': now_iso()}
    return [('autoLoginId', token)]


def op_sendLog(req, cert):
    client = caller(cert)
    state['logs'].append({'clientId': client['clientId'],
                          'deviceId': text(req, 'deviceId', ''), 'type': text(req, 'type', ''),
                          'message': text(req, 'message', ''), 'logDate': text(req, 'logDate', ''),
                          'clientVersion': text(req, 'clientVersion', ''), 'received': now_iso()})
    del state['logs'][:-500]
    return [('success', True)]


# ---------------------------------------------------------------- ioService

def io_target(req, cert, name='path'):
    dev_id = text(req, 'deviceId')
    device(caller(cert), dev_id)
    return dev_id, text(req, name, '/')


def op_readFile(req, cert):
    dev_id, path = io_target(req, cert)
    full = existing(dev_id, path)
    if os.path.isdir(full):
        raise Fault('FileNotFound')
    with open(full, 'rb') as f:
        f.seek(int(text(req, 'offset', '0')))
        data = f.read(int(text(req, 'length', '0')))
    return [('data', [('data', data), ('eTag', etag(full))])]


def put_file(dev_id, path, source, modify_time):
    full = local_path(dev_id, path)
    if os.path.isdir(full):
        raise Fault('FileNameInvalid')
    os.makedirs(os.path.dirname(full), exist_ok=True)
    os.replace(source, full)
    os.utime(full, (modify_time, modify_time))
    touched(dev_id)
    return etag(full)


def op_writeFile(req, cert):
    dev_id, path = io_target(req, cert)
    full = local_path(dev_id, path)
    check_etag(full, text(req, 'eTag'))
    os.makedirs(os.path.join(DATA, 'tx'), exist_ok=True)
    tmp = os.path.join(DATA, 'tx', str(uuid.uuid4()))
    with open(tmp, 'wb') as f:
        f.write(base64.b64decode(text(req, 'data', '')))
    return [('eTag', put_file(dev_id, path, tmp, parse_time(text(req, 'modifyTime'))))]


def op_createFolder(req, cert):
    dev_id, path = io_target(req, cert)
    full = local_path(dev_id, path)
    if os.path.isfile(full):
        raise Fault('FileNameInvalid')
    os.makedirs(full, exist_ok=True)
    touched(dev_id)
    return [('success', True)]


def op_readRsyncHash(req, cert):
    dev_id, path = io_target(req, cert)
    signature, tag = rsync_signature(dev_id, path)
    return [('data', [('signature', signature), ('eTag', tag)])]


def rsync_signature(dev_id, path):
    full = existing(dev_id, path)
    if os.path.isdir(full):
        raise Fault('FileNotFound')
    with tempfile.TemporaryDirectory() as tmp:
        run('rdiff', 'signature', full, os.path.join(tmp, 'sig'))
        with open(os.path.join(tmp, 'sig'), 'rb') as f:
            return f.read(), etag(full)


def op_createTransaction(req, cert):
    dev_id, path = io_target(req, cert)
    full = local_path(dev_id, path)
    kind, tag = text(req, 'type', 'FILE'), text(req, 'eTag', '')
    check_etag(full, tag)
    if kind == 'RSYNC' and not os.path.isfile(full):
        raise Fault('FileNotFound')
    tx_id = str(uuid.uuid4())
    os.makedirs(os.path.join(DATA, 'tx'), exist_ok=True)
    data = os.path.join(DATA, 'tx', tx_id)
    if kind == 'SPARSE' and os.path.isfile(full):
        shutil.copyfile(full, data)  # a sparse write changes parts of the current copy
    else:
        open(data, 'wb').close()
    state['transactions'][tx_id] = {'deviceId': dev_id, 'path': path, 'type': kind, 'eTag': tag,
                                    'modifyTime': parse_time(text(req, 'modifyTime')), 'clientFingerprint':
                                    hashlib.sha256(cert).hexdigest()}
    return [('transactionId', tx_id)]


def transaction(req, cert):
    tx_id = text(req, 'transactionId', '')
    tx = state['transactions'].get(tx_id)
    if tx is None or tx['clientFingerprint'] != hashlib.sha256(cert or b'').hexdigest():
        raise Fault('TransactionInvalid')
    device(caller(cert), tx['deviceId'])
    return tx_id, tx


def op_writeTransaction(req, cert):
    started = time.time()
    tx_id, tx = transaction(req, cert)
    with open(os.path.join(DATA, 'tx', tx_id), 'r+b') as f:
        f.seek(int(text(req, 'offset', '0')))
        f.write(base64.b64decode(text(req, 'data', '')))
    return [('processingTime', int((time.time() - started) * 1000))]


def op_commitTransaction(req, cert):
    tx_id, tx = transaction(req, cert)
    data = os.path.join(DATA, 'tx', tx_id)
    full = local_path(tx['deviceId'], tx['path'])
    try:
        check_etag(full, tx['eTag'])
        if tx['type'] == 'RSYNC':  # the data is a librsync delta against the server's copy
            if not os.path.isfile(full):
                raise Fault('FileNotFound')
            run('rdiff', 'patch', full, data, data + '.new')
            os.replace(data + '.new', data)
        tag = put_file(tx['deviceId'], tx['path'], data, tx['modifyTime'])
    finally:
        del state['transactions'][tx_id]
        for leftover in (data, data + '.new'):
            if os.path.exists(leftover):
                os.remove(leftover)
    return [('eTag', tag)]


def op_deleteFile(req, cert):
    dev_id, _ = io_target(req, cert)
    for path in items(req, 'filePathList'):
        full = existing(dev_id, path)
        if full == device_root(dev_id):
            raise Fault('FileNameInvalid')
        shutil.rmtree(full) if os.path.isdir(full) else os.remove(full)
    touched(dev_id)
    return [('success', True)]


def op_moveFile(req, cert):
    dev_id, path = io_target(req, cert)
    full, target = existing(dev_id, path), local_path(dev_id, text(req, 'newPath', ''))
    if full == device_root(dev_id) or target == device_root(dev_id) or target.startswith(full + os.sep):
        raise Fault('FileNameInvalid')
    os.makedirs(os.path.dirname(target), exist_ok=True)
    if os.path.isdir(target):
        shutil.rmtree(target)
    os.replace(full, target)
    touched(dev_id)
    return [('success', True)]


def op_setFileModifyTime(req, cert):
    dev_id, path = io_target(req, cert)
    full = existing(dev_id, path)
    check_etag(full, text(req, 'eTag'))
    t = parse_time(text(req, 'modifyTime'))
    os.utime(full, (t, t))
    touched(dev_id)
    return [('eTag', etag(full))]


def op_setFileSize(req, cert):
    dev_id, path = io_target(req, cert)
    full = existing(dev_id, path)
    if os.path.isdir(full):
        raise Fault('FileNotFound')
    check_etag(full, text(req, 'eTag'))
    size = int(text(req, 'size', '0'))
    if size < 0:
        raise Fault('FileSizeInvalid')
    mtime = os.stat(full).st_mtime
    os.truncate(full, size)
    os.utime(full, (mtime, mtime))
    touched(dev_id)
    return [('eTag', etag(full))]


def op_getFileInfo(req, cert):
    dev_id, path = io_target(req, cert, 'filePath')
    return [('fileInfo', file_info(dev_id, existing(dev_id, path)))]


def op_getFileList(req, cert):
    dev_id, path = io_target(req, cert, 'folderPath')
    full = existing(dev_id, path)
    if not os.path.isdir(full):
        raise Fault('FileNotFound')
    infos = [file_info(dev_id, os.path.join(full, n)) for n in sorted(os.listdir(full))]
    return [('fileInfoList', array('fileInfo', infos))]


SMS_OPS = ('getCertificate setDevice removeDevice getDeviceList setDeviceBackupRules getBillingInfo setBillingInfo '
           'getDefaultShippingAddress addShuttleDrive getShuttleDriveList addShuttleDriveFile setShuttleDriveFileLoaded '
           'getAccountInfo autoLogin sendLog echoTest').split()
IO_OPS = ('readFile writeFile createFolder readRsyncHash createTransaction writeTransaction commitTransaction deleteFile '
          'moveFile setFileModifyTime setFileSize getFileInfo getFileList').split()


def soap(body, cert):
    if os.environ.get('STUB_DEBUG'):
        sys.stderr.write(body.decode('utf-8', 'replace') + '\n')
    root = ET.fromstring(body)
    req = child(root, 'Body')[0]
    op = local(req.tag)
    ns, detail = (IO_NS, 'ioFaultType') if op in IO_OPS else (SMS_NS, 'smsFaultType')
    if op not in SMS_OPS + IO_OPS:
        return 500, soap_fault(ns, 'InternalServerError', detail)
    try:
        with LOCK:
            try:
                return 200, soap_reply(op, ns, globals()['op_' + op](req, cert))
            finally:
                save_state()
    except Fault as f:
        return 500, soap_fault(ns, str(f), detail)
    except Exception:
        traceback.print_exc()
        return 500, soap_fault(ns, 'InternalServerError', detail)


# ---------------------------------------------------------------- JSON (external.php, setup.php) and admin

def device_status_list(client):
    result = []
    for d in account_devices(client):
        drives = [{'shuttleDriveId': k, 'driveId': sd['driveId'], 'shuttleDriveStatus': SHUTTLE_STATUS.index(sd['status']),
                   'trackingOut': sd['trackingOut'], 'trackingIn': sd['trackingIn']}
                  for k, sd in state['shuttleDrives'].items() if d in sd['devices']]
        dev = state['devices'][d]
        result.append({'deviceId': d, 'deviceType': DEVICE_TYPES.index(dev['type']), 'lastFscrUpdate': dev['rulesUpdate'],
                       'shuttleDriveStatusList': drives})
    return result


def json_mode(query, body, cert, script):
    mode = query.get('mode') or (body or {}).get('mode')
    with LOCK:
        try:
            if mode == 'wizard-tracking':
                if script != 'setup':
                    caller(cert)
                state['wizardTracking'].append(dict(query, received=now_iso()))
                del state['wizardTracking'][:-200]
                return {'success': True, 'result': None, 'error': None}
            client = caller(cert)
            _, st = account(client['accountId'])
            if mode == 'add-client-meta':
                state['metrics'].append({'accountId': client['accountId'], 'received': now_iso(), 'metrics': body})
                del state['metrics'][:-50]
                message = st['messages'].pop(0) if st['messages'] else None
                return {'success': True, 'result': {'message': message, 'deviceStatusList': device_status_list(client)},
                        'error': None}
            if mode == 'client-callback':
                state['callbacks'].append(dict(query, received=now_iso()))
                return {'success': True, 'result': None, 'error': None}
            if mode == 'get-device-meta':
                dev_id = query.get('deviceId', '')
                device(client, dev_id)
                return {'success': True, 'result': device_metrics(client, dev_id), 'error': None}
            return {'success': False, 'result': None, 'error': 'Unknown mode'}
        except Fault as f:
            return {'success': False, 'result': None, 'error': str(f)}
        except Exception as e:
            traceback.print_exc()
            return {'success': False, 'result': None, 'error': 'InternalServerError: %s' % e}
        finally:
            save_state()


def device_metrics(client, dev_id):
    """The last metrics the client posted for the device, with the server's own totals for it."""
    reported = {}
    for m in state['metrics']:
        if m['accountId'] == client['accountId']:
            for d in (m['metrics'] or {}).get('devices') or []:
                if d.get('device_id') == dev_id:
                    reported = d
    size, count = device_totals(dev_id)
    return dict(reported, device_id=dev_id, backup_size=size, backup_count=count,
                name=reported.get('name') or state['devices'][dev_id]['name'])


def admin(body):
    """Test-only calls (127.0.0.1 only): set an account paid/disabled, revoke a client's
    certificate, remove a device, queue a notification message, set a ShuttleDrive's status, read
    or reset the state."""
    action = body.get('action')
    with LOCK:
        try:
            if action == 'account':
                entry = next(a for a in account_file() if a['email'].lower() == body['email'].lower())
                _, st = account(entry['accountId'])
                st.update({k: body[k] for k in ('paid', 'disabled') if k in body})
                if not st['paid']:  # unpaid again: no billing info on file
                    st['billing'] = None
                return st
            if action == 'message':
                entry = next(a for a in account_file() if a['email'].lower() == body['email'].lower())
                account(entry['accountId'])[1]['messages'].append(body['message'])
            elif action == 'revoke':
                state['clients'][body['clientId']]['revoked'] = True
            elif action == 'remove-device':
                state['devices'][body['deviceId']]['removed'] = True
            elif action == 'shuttle':
                sd = state['shuttleDrives'][body['shuttleDriveId']]
                sd.update({k: body[k] for k in ('status', 'driveId', 'trackingOut', 'trackingIn') if k in body})
            elif action == 'reset':
                for sub in ('files', 'tx'):
                    shutil.rmtree(os.path.join(DATA, sub), ignore_errors=True)
                if os.path.exists(os.path.join(DATA, 'state.json')):
                    os.remove(os.path.join(DATA, 'state.json'))
                load_state()
            elif action != 'state':
                return {'error': 'unknown action'}
            return state
        finally:
            save_state()


# ---------------------------------------------------------------- HTTP

class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def log_message(self, fmt, *args):
        sys.stderr.write('%s %s\n' % (self.headers.get('Host', '-') if hasattr(self, 'headers') else '-', fmt % args))

    def read_body(self):
        if self.headers.get('Transfer-Encoding', '').lower() == 'chunked':
            body = b''
            while True:
                size = int(self.rfile.readline().split(b';')[0], 16)
                if size == 0:
                    self.rfile.readline()
                    break
                body += self.rfile.read(size)
                self.rfile.readline()
        else:
            body = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        return body

    def reply(self, status, body, content_type, compress=False):
        if compress:
            body = gzip.compress(body)
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        self.handle_request(b'')

    def do_POST(self):
        self.handle_request(self.read_body())

    def handle_request(self, body):
        url = urllib.parse.urlsplit(self.path)
        query = dict(urllib.parse.parse_qsl(url.query, keep_blank_values=True))
        cert = self.connection.getpeercert(True) if isinstance(self.connection, ssl.SSLSocket) else None
        if self.server.admin:
            if url.path != '/admin':
                return self.reply(404, b'', 'text/plain')
            result = admin(json.loads(body or b'{"action": "state"}'))
            return self.reply(200, json.dumps(result).encode(), 'application/json')
        if url.path == '/sg/v1/status/hostname.php':
            return self.reply(200, (socket.gethostname() + '\n').encode(), 'text/plain')
        if url.path.startswith('/r/download/'):
            name = os.path.basename(url.path)
            full = os.path.join(DATA, 'downloads', name)
            if not name or not os.path.isfile(full):
                return self.reply(404, b'', 'text/plain')
            with open(full, 'rb') as f:
                return self.reply(200, f.read(), 'application/octet-stream')
        if url.path.startswith('/sms/v1/json/') and isinstance(self.connection, ssl.SSLSocket):
            data = json.loads(body) if body.strip() else None
            result = json_mode(query, data, cert, os.path.basename(url.path).split('.')[0])
            return self.reply(200, json.dumps(result).encode(), 'application/json; charset=utf-8')
        if self.command == 'POST' and body and isinstance(self.connection, ssl.SSLSocket):
            gzipped = body[:2] == b'\x1f\x8b'
            status, answer = soap(gzip.decompress(body) if gzipped else body, cert)
            return self.reply(status, answer, self.headers.get('Content-Type', 'text/xml; charset=utf-8'), gzipped)
        return self.reply(404, b'', 'text/plain')


class Server(http.server.ThreadingHTTPServer):
    daemon_threads = True
    admin = False
    context = None

    def finish_request(self, request, client_address):
        if self.context is not None:
            try:
                request = self.context.wrap_socket(request, server_side=True)
            except (ssl.SSLError, OSError) as e:
                sys.stderr.write('TLS handshake from %s failed: %s\n' % (client_address[0], e))
                return
        self.RequestHandlerClass(request, client_address, self)


def main():
    load_state()
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(CA, 'server.crt'), os.path.join(CA, 'server.key'))
    context.load_verify_locations(os.path.join(CA, 'ca.crt'))
    context.verify_mode = ssl.CERT_OPTIONAL
    https = Server(('0.0.0.0', HTTPS_PORT), Handler)
    https.context = context
    http_ = Server(('0.0.0.0', HTTP_PORT), Handler)
    admin_ = Server(('127.0.0.1', ADMIN_PORT), Handler)
    admin_.admin = True
    for s in (http_, admin_):
        threading.Thread(target=s.serve_forever, daemon=True).start()
    sys.stderr.write('stand-in listening on %d (https), %d (http), 127.0.0.1:%d (admin)\n' % (HTTPS_PORT, HTTP_PORT, ADMIN_PORT))
    https.serve_forever()


if __name__ == '__main__':
    main()
