"""Tests of the site at SITE_URL over HTTP, as a browser uses it."""
import os
import re
import time
import urllib.parse
import urllib.request


class Browser:
    def __init__(self, user, menu='ECR_PosPWSetup'):
        self.opener = urllib.request.build_opener(urllib.request.HTTPCookieProcessor())
        self.open('MainPage.aspx')
        self.click(None, txtUserId=user)
        self.open('ECR_PosPWSetup.aspx?Sel=' + menu)

    def open(self, path, data=None):
        url = urllib.parse.urljoin(os.environ.get('SITE_URL', 'http://127.0.0.1:8080/'), path)
        with self.opener.open(url, data and urllib.parse.urlencode(data).encode()) as response:
            self.url, self.page = response.geturl(), response.read().decode()

    def click(self, link, **values):
        """Posts the form via the link of this text or argument, with the fields ending in the keys set."""
        fields = {re.search(' name="([^"]*)', tag)[1]: re.search('value="([^"]*)|$', tag)[1] or ''
                  for tag in re.findall('<input [^>]*', self.page)}
        for name, attributes, options in re.findall('<select name="([^"]*)"([^>]*)>(.*?)</select>', self.page, re.S):
            if 'disabled' not in attributes:  # as a browser does
                fields[name] = re.search('selected="selected" value="([^"]*)', options)[1]
        if link:
            fields['__EVENTTARGET'], fields['__EVENTARGUMENT'] = next(found[:2] for found in re.findall(
                '__doPostBack\\(&#39;(\\w+)&#39;,&#39;([^&]*)&#39;\\)">([^<]*)', self.page) if link in found[1:])
        for end, value in values.items():
            fields[next(name for name in fields if name.endswith(end))] = value
        self.open(self.url, fields)


def rows(browser):
    """(key, store, USER_ID, SALE_PID, SALE_NAME, 作廢別) a row."""
    return re.findall('edit:([^&]*)&#39;\\)">Edit</a> ' + '</td><td[^>]*>(?:<span[^>]*>)?([^<]*)(?:</span>)?' * 5, browser.page)


def test_list_by_store_with_names_marks_and_highlight():
    browser = Browser('store01')
    assert {row[1] for row in rows(browser)} == {'台北店'} and 'color:Black;">否<' in browser.page
    assert browser.page.count('onmouseover="defcolor=') == len(rows(browser))


def test_user_without_the_menu_is_sent_back():
    assert Browser('guest01', 'MainPage').url.endswith('/MainPage.aspx?Sel=ECR_PosPWSetup')


def test_add_with_validation_and_duplicate():
    account = 'n%d' % (time.time() * 1000 % 1e9)
    browser = Browser('store01')
    browser.click('New')
    assert 'value="王小明" readonly' in browser.page
    browser.click('Update')
    assert '新增錯誤(請輸入 帳號 密碼 名稱 )' in browser.page and '請輸入 密碼<' in browser.page
    browser.click('Update', **{'1$editor': account, '2$editor': '9', '3$editor': '新收銀'})
    assert [row[1:] for row in rows(browser) if row[2] == account] == [('台北店', account, '9', '新收銀', '否')]
    browser.click('New')
    browser.click('Update', **{'1$editor': account, '2$editor': '1', '3$editor': 'x'})
    assert '帳號 %s 已經存在' % account in browser.page


def test_edit_keeps_store_and_account_and_cancel_saves_nothing():
    browser = Browser('hq01')
    listed = rows(browser)
    row = next(row for row in listed if row[1] != listed[-1][1])  # the page sets the combo to the last row's store
    name = 'e%d' % (time.time() * 1000 % 1e9)
    browser.click('edit:' + row[0])
    assert re.search('(?s)cbNO_STORE"[^>]*disabled.*value="%s" readonly[^>]*LightGrey' % row[2], browser.page)
    browser.click('Cancel', **{'3$editor': name})
    browser.click('edit:' + row[0])
    assert name not in browser.page
    browser.click('Update', **{'3$editor': name, 'cbVOID_CODE': '1'})
    assert [edited for edited in rows(browser) if edited[0] == row[0]] == [row[:4] + (name, '是')]


def test_head_office_lists_every_store_and_filters_by_header():
    browser = Browser('hq01')
    assert {row[1] for row in rows(browser)} == {'台北店', '台中店'} and 'color:Red;">是<' in browser.page
    browser.click('S02-台中店')
    browser.click('edit:' + rows(browser)[0][0])
    browser.click('Cancel')
    assert {row[1] for row in rows(browser)} == {'台中店'}
    browser.click('(全部)')
    assert len(rows(browser)) == len(rows(Browser('hq01')))
