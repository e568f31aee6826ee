/*
 * 后台表格与表单（需要 jQuery）
 * 表格：div.admin-grid，data-url 为列表接口，提交 page、rp 和搜索项，答复 content 为 {page, total, rows:[{id, cell:[...]}]}
 * 工具栏按钮：data-open 打开页面；data-post 把选中行的 id（逗号分隔）提交给接口
 * 表单：form.admin-form 提交到 action，答复 content 为 "location" 时回到列表，为 "?..." 时按该参数重开本页
 */

// 显示提示；go 为 'back' 时 time 秒后返回上一页
function Alert(msg, time, go) {
    var box = $('#admin-alert');
    if (!box.length) {
        box = $('<div id="admin-alert" style="position:fixed;top:0;left:0;right:0;padding:8px;background:#ffd;border-bottom:1px solid #cc9;"></div>').prependTo('body');
    }
    box.text(msg || '').show();
    if (go === 'back') {
        setTimeout(function () { history.back(); }, (time || 3) * 1000);
    }
}

// 请求失败时显示答复中的提示
function adminFail(x) {
    Alert(x.responseJSON && x.responseJSON.showMessage ? x.responseJSON.showMessage : '请求失败：' + x.status);
}

function adminGrid(grid) {
    var page = 1, rp = parseInt(grid.data('rp'), 10) || 20, pages = 1;
    var heads = grid.find('thead th');

    function load() {
        var data = grid.find('.admin-grid-search').serialize() + '&page=' + page + '&rp=' + rp;
        $.post(grid.data('url'), data, function (r) {
            if (!r.success) {
                Alert(r.showMessage);
                return;
            }
            var body = grid.find('tbody').empty();
            $.each(r.content.rows, function (i, row) {
                var tr = $('<tr></tr>').append($('<td></td>').append($('<input type="checkbox" class="admin-grid-id" />').val(row.id)));
                $.each(row.cell, function (j, v) {
                    var th = heads.eq(j + 1), td = $('<td></td>').css('text-align', th.css('text-align'));
                    if (th.data('link')) {
                        td.append($('<a></a>').attr('href', th.data('link').replace('{id}', encodeURIComponent(v))).text(th.text()));
                    } else {
                        td.html(v);
                    }
                    tr.append(td);
                });
                body.append(tr);
            });
            pages = Math.max(1, Math.ceil(r.content.total / rp));
            grid.find('.admin-grid-pager span').text('第 ' + page + ' / ' + pages + ' 页，共 ' + r.content.total + ' 条');
            grid.find('.admin-grid-all').prop('checked', false);
        }, 'json').fail(adminFail);
    }

    grid.find('.admin-grid-search').on('submit', function () {
        page = 1;
        load();
        return false;
    });
    grid.find('.admin-grid-prev').on('click', function () {
        if (page > 1) { page--; load(); }
    });
    grid.find('.admin-grid-next').on('click', function () {
        if (page < pages) { page++; load(); }
    });
    grid.find('.admin-grid-all').on('click', function () {
        grid.find('.admin-grid-id').prop('checked', this.checked);
    });
    grid.find('.admin-grid-buttons button').on('click', function () {
        var b = $(this);
        if (b.data('open')) {
            location.href = b.data('open');
            return;
        }
        var ids = grid.find('.admin-grid-id:checked').map(function () { return this.value; }).get().join(',');
        if (ids && !confirm('确定' + b.text() + '选中的 ' + ids.split(',').length + ' 条信息？')) {
            return;
        }
        $.post(b.data('post'), { id: ids }, function (r) {
            Alert(r.showMessage);
            if (r.success) { load(); }
        }, 'json').fail(adminFail);
    });
    load();
}

// 异步搜索选择：选中的值以逗号分隔写入隐藏框
function adminSelectAjax(box) {
    var page = 1, pages = 1, input = box.find('input[type=hidden]'), chosen = box.find('.admin-selectajax-chosen'), list = box.find('.admin-selectajax-list');

    function sync() {
        input.val(chosen.find('li').map(function () { return $(this).attr('data-value'); }).get().join(','));
    }

    function search() {
        $.get(box.data('url'), { keyWord: box.find('.admin-selectajax-key').val(), page: page, limit: 10 }, function (r) {
            list.empty();
            if (!r.success) {
                Alert(r.showMessage);
                return;
            }
            pages = Math.max(1, r.content.pageSize);
            $.each(r.content.data, function (i, m) {
                list.append($('<li></li>').attr('data-value', m.value).html(m.name));
            });
        }, 'json').fail(adminFail);
    }

    box.on('click', '.admin-selectajax-list li', function () {
        if (!chosen.find('li[data-value="' + $(this).attr('data-value') + '"]').length) {
            chosen.append($(this).clone());
            sync();
        }
    });
    box.on('click', '.admin-selectajax-chosen li', function () {
        $(this).remove();
        sync();
    });
    box.find('.admin-selectajax-search').on('click', function () { page = 1; search(); });
    box.find('.admin-selectajax-prev').on('click', function () { if (page > 1) { page--; search(); } });
    box.find('.admin-selectajax-next').on('click', function () { if (page < pages) { page++; search(); } });
}

$(function () {
    $('.admin-grid').each(function () { adminGrid($(this)); });
    $('.admin-selectajax').each(function () { adminSelectAjax($(this)); });
    $('form.admin-form').on('submit', function () {
        var f = $(this);
        $.post(f.attr('action'), f.serialize(), function (r) {
            Alert(r.showMessage);
            if (r.success && r.content === 'location') {
                setTimeout(function () {
                    if (document.referrer) { location.href = document.referrer; } else { history.back(); }
                }, 1000);
            } else if (r.success && typeof r.content === 'string' && r.content.charAt(0) === '?') {
                setTimeout(function () { location.href = location.pathname + r.content; }, 1000);
            }
        }, 'json').fail(adminFail);
        return false;
    });
});
