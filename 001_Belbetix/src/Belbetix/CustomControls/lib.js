// Client side of the DaintyDate date picker. DaintyDate renders the calendar's frame and creates
// one Belbetix_DateControl per picker; this object fills in the days and the month and year
// menus, and writes the chosen date into the picker's text box in the control's FormatType, so
// that the post back parses it.
function Belbetix_DateControl(divDays, divHeader, id, displayWeekNumber, year, month, day,
    getDateFromString, formatType, isPopup, arrowUpUrl, arrowDownUrl, isDateEmpty,
    firstDayOfWeek, isReadOnly, monthNames, shortDayNames, dayNames) {
    this.divDays = divDays;
    this.divHeader = divHeader;
    this.id = id;
    this.displayWeekNumber = displayWeekNumber;
    this.formatType = formatType;
    this.isPopup = isPopup;
    this.arrowUpUrl = arrowUpUrl;
    this.arrowDownUrl = arrowDownUrl;
    this.firstDayOfWeek = firstDayOfWeek;
    this.isReadOnly = isReadOnly;
    this.monthNames = monthNames;
    this.shortDayNames = shortDayNames;
    this.dayNames = dayNames;
    this.textBox = document.getElementById('txt' + id);
    this.calendar = document.getElementById('calendar' + id);
    this.divMonths = document.getElementById('divMonths' + id);
    this.divYears = document.getElementById('divYears' + id);
    this.keepOpen = false;
    this.selected = isDateEmpty ? null : new Date(year, month - 1, day);
    if (getDateFromString && this.textBox) {
        // The server could not parse the typed text: the client tries the format once more.
        var parsed = this.parseDate(this.textBox.value);
        if (parsed) this.selected = parsed;
    }
    var shown = this.selected || new Date(year, month - 1, 1);
    this.year = shown.getFullYear();
    this.month = shown.getMonth();
    var self = this;
    var previous = document.onclick;
    document.onclick = function (e) {
        if (previous) previous(e);
        if (!self.keepOpen) self.close();
        self.keepOpen = false;
    };
}

Belbetix_DateControl.prototype.cssClass = function (name) {
    return this.id + name;
};

Belbetix_DateControl.prototype.pad = function (value, length) {
    var text = String(value);
    while (text.length < length) text = '0' + text;
    return text;
};

// Formats a date with the .NET custom date format tokens d, dd, ddd, dddd, M, MM, MMM, MMMM,
// y, yy, yyyy; any other character, and text between double quotes, is copied.
Belbetix_DateControl.prototype.formatDate = function (date) {
    var format = this.formatType, result = '', i = 0;
    while (i < format.length) {
        var c = format.charAt(i), n = 1;
        while (format.charAt(i + n) === c) n++;
        if (c === '"') {
            var end = format.indexOf('"', i + 1);
            if (end < 0) end = format.length;
            result += format.substring(i + 1, end);
            i = end + 1;
            continue;
        }
        if (c === 'd') {
            result += n === 1 ? date.getDate() : n === 2 ? this.pad(date.getDate(), 2)
                : n === 3 ? this.shortDayNames[date.getDay()] : this.dayNames[date.getDay()];
        } else if (c === 'M') {
            result += n === 1 ? date.getMonth() + 1 : n === 2 ? this.pad(date.getMonth() + 1, 2)
                : n === 3 ? this.monthNames[date.getMonth()].substring(0, 3) : this.monthNames[date.getMonth()];
        } else if (c === 'y') {
            result += n <= 2 ? this.pad(date.getFullYear() % 100, n) : this.pad(date.getFullYear(), n);
        } else {
            result += format.substr(i, n);
        }
        i += n;
    }
    return result;
};

// Reads a date written in the numeric parts of the format (day, month, year); null if the
// text does not fit it.
Belbetix_DateControl.prototype.parseDate = function (text) {
    var parts = text.match(/\d+/g), order = this.formatType.match(/d+|M+|y+/g);
    if (!parts || !order || parts.length < 3) return null;
    var day, month, year, j = 0;
    for (var i = 0; i < order.length && j < parts.length; i++) {
        var c = order[i].charAt(0);
        if (c === 'd' && order[i].length <= 2) day = parseInt(parts[j++], 10);
        else if (c === 'M' && order[i].length <= 2) month = parseInt(parts[j++], 10);
        else if (c === 'y') year = parseInt(parts[j++], 10);
    }
    if (!day || !month || year === undefined) return null;
    if (year < 100) year += 2000;
    var date = new Date(year, month - 1, day);
    return date.getMonth() === month - 1 ? date : null;
};

Belbetix_DateControl.prototype.weekNumber = function (date) {
    var thursday = new Date(date.getFullYear(), date.getMonth(), date.getDate() + 3 - (date.getDay() + 6) % 7);
    var firstThursday = new Date(thursday.getFullYear(), 0, 4);
    return 1 + Math.round(((thursday - firstThursday) / 86400000 - 3 + (firstThursday.getDay() + 6) % 7) / 7);
};

Belbetix_DateControl.prototype.isSameDay = function (a, b) {
    return a && b && a.getFullYear() === b.getFullYear() && a.getMonth() === b.getMonth() && a.getDate() === b.getDate();
};

Belbetix_DateControl.prototype.renderDays = function () {
    var name = this.id + 'Class';
    this.divHeader.innerHTML = "<span class='" + this.cssClass('header') + "' style='cursor:pointer' onclick='"
        + name + ".showMonths();'>" + this.monthNames[this.month] + "</span> <span class='" + this.cssClass('header')
        + "' style='cursor:pointer' onclick='" + name + ".showYears(" + this.year + ");'>" + this.year + "</span>";
    var html = "<table border='0' cellpadding='0' cellspacing='1'><tr>";
    if (this.displayWeekNumber) html += "<td class='" + this.cssClass('dayMn') + "'></td>";
    for (var d = 0; d < 7; d++) {
        html += "<td class='" + this.cssClass('dayMn') + "'>" + this.shortDayNames[(d + this.firstDayOfWeek) % 7].substring(0, 2) + "</td>";
    }
    html += "</tr>";
    var first = new Date(this.year, this.month, 1);
    var offset = (first.getDay() - this.firstDayOfWeek + 7) % 7;
    var today = new Date();
    for (var week = 0; week < 6; week++) {
        var rowStart = new Date(this.year, this.month, 1 - offset + week * 7);
        html += "<tr>";
        if (this.displayWeekNumber) html += "<td class='" + this.cssClass('weekNumber') + "'>" + this.weekNumber(rowStart) + "</td>";
        for (d = 0; d < 7; d++) {
            var date = new Date(this.year, this.month, 1 - offset + week * 7 + d);
            var cls = date.getMonth() !== this.month ? 'dim' : this.isSameDay(date, this.selected) ? 'selectedDayCell' : 'normalDayCell';
            var style = this.isSameDay(date, today) ? " style='font-weight:bold'" : "";
            html += "<td class='" + this.cssClass('day') + " " + this.cssClass(cls) + "'" + style
                + (this.isReadOnly ? "" : " onclick='" + name + ".selectDate(" + date.getFullYear() + "," + date.getMonth() + "," + date.getDate() + ");'")
                + ">" + date.getDate() + "</td>";
        }
        html += "</tr>";
    }
    this.divDays.innerHTML = html + "</table>";
};

Belbetix_DateControl.prototype.selectDate = function (year, month, day) {
    this.selected = new Date(year, month, day);
    if (this.textBox) this.textBox.value = this.formatDate(this.selected);
    this.year = year;
    this.month = month;
    this.renderDays();
    if (this.isPopup) this.close();
};

Belbetix_DateControl.prototype.setTodayDate = function () {
    var today = new Date();
    this.selectDate(today.getFullYear(), today.getMonth(), today.getDate());
};

Belbetix_DateControl.prototype.setNoneDate = function () {
    this.selected = null;
    if (this.textBox) this.textBox.value = '';
    this.renderDays();
    if (this.isPopup) this.close();
};

Belbetix_DateControl.prototype.monthBack = function () {
    if (--this.month < 0) { this.month = 11; this.year--; }
    this.renderDays();
};

Belbetix_DateControl.prototype.monthForward = function () {
    if (++this.month > 11) { this.month = 0; this.year++; }
    this.renderDays();
};

Belbetix_DateControl.prototype.keepCalendarOpen = function () {
    this.keepOpen = true;
};

Belbetix_DateControl.prototype.toggleCalendarShow = function () {
    this.keepOpen = true;
    if (!this.isPopup) return;
    var hidden = this.calendar.style.visibility !== 'visible';
    this.hideMenus();
    this.calendar.style.visibility = hidden ? 'visible' : 'hidden';
};

Belbetix_DateControl.prototype.close = function () {
    this.hideMenus();
    if (this.isPopup) this.calendar.style.visibility = 'hidden';
};

Belbetix_DateControl.prototype.hideMenus = function () {
    this.divMonths.style.visibility = 'hidden';
    this.divYears.style.visibility = 'hidden';
};

// Places a menu right below the calendar's header, whatever element it is positioned against.
Belbetix_DateControl.prototype.showMenu = function (menu, html) {
    this.hideMenus();
    menu.innerHTML = html;
    menu.style.visibility = 'visible';
    var target = this.divHeader.getBoundingClientRect(), own = menu.getBoundingClientRect();
    menu.style.left = ((parseInt(menu.style.left, 10) || 0) + target.left - own.left) + 'px';
    menu.style.top = ((parseInt(menu.style.top, 10) || 0) + target.bottom - own.top) + 'px';
};

Belbetix_DateControl.prototype.menuItem = function (text, action) {
    return "<div class='" + this.cssClass('mOverHighlight') + "' onmouseover=\"this.className='" + this.cssClass('mOverHighlightHover')
        + "'\" onmouseout=\"this.className='" + this.cssClass('mOverHighlight') + "'\" onclick='" + this.id + "Class." + action + "'>" + text + "</div>";
};

Belbetix_DateControl.prototype.showMonths = function () {
    var html = '';
    for (var m = 0; m < 12; m++) html += this.menuItem(this.monthNames[m], 'pickMonth(' + m + ');');
    this.showMenu(this.divMonths, html);
};

Belbetix_DateControl.prototype.showYears = function (middle) {
    var html = this.menuItem("<img src='" + this.arrowUpUrl + "' />", 'showYears(' + (middle - 5) + ');');
    for (var y = middle - 4; y <= middle + 4; y++) html += this.menuItem(y, 'pickYear(' + y + ');');
    html += this.menuItem("<img src='" + this.arrowDownUrl + "' />", 'showYears(' + (middle + 5) + ');');
    this.showMenu(this.divYears, html);
};

Belbetix_DateControl.prototype.pickMonth = function (month) {
    this.month = month;
    this.hideMenus();
    this.renderDays();
};

Belbetix_DateControl.prototype.pickYear = function (year) {
    this.year = year;
    this.hideMenus();
    this.renderDays();
};
