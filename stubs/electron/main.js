// Stand-in for the Electron host that ElectronNET.API 13.5.1 drives over socket.io (Electron
// itself can't be installed here). It is not Electron: no window is drawn. It starts the socket
// server, starts the launcher with /electronPort= and /electronWebPort= as the real host does,
// answers the bridge calls the launcher makes and prints what a user would see: the window's page
// address and title, the error boxes, the open-file dialog.
//
// Standard input: while an open-file dialog is shown, a line is the picked path (an empty line
// cancels it). Otherwise: "progress <percent>" sends an update download-progress event,
// "downloaded" an update-downloaded event, and "close" closes the window.
//
// Usage: node main.js [--no-launch] [launcher command ...]
//   default command: dotnet run --no-launch-profile --project ../../Jalmeto
//   --no-launch: only serve the socket and print its port (for tests that run the launcher's code).
const http = require('http');
const net = require('net');
const path = require('path');
const readline = require('readline');
const { spawn } = require('child_process');

const say = (text) => console.log(`electron: ${text}`);
const args = process.argv.slice(2);
const noLaunch = args[0] === '--no-launch';
const command = noLaunch ? [] : args.length ? args
    : ['dotnet', 'run', '--no-launch-profile', '--project', path.join(__dirname, '../../Jalmeto'), '--'];

const server = http.createServer();
const io = require('socket.io')(server, { pingTimeout: 60000 });

const windows = new Map();
const listeners = { readyToShow: new Set(), closed: new Set(), allClosed: new Set(), progress: new Set(), downloaded: new Set() };
let nextWindow = 1;
let socket = null;
let pendingDialog = null;
let launcher = null;
let quitOnAllClosed = true;

function emitAll(set, prefix, payload) {
    for (const id of set) socket.emit(prefix + id, payload);
}

function closeWindow(id) {
    if (!windows.delete(id)) return;
    say(`window ${id} closed`);
    socket.emit('browserWindow-closed' + id);
    socket.emit('BrowserWindowClosed', [...windows.keys()]);
    if (windows.size === 0) {
        emitAll(listeners.allClosed, 'app-window-all-closed');
        if (quitOnAllClosed) quit(0);
    }
}

// Like the real host, quitting ends the launcher's process too, after a moment for it to stop.
function quit(code) {
    say(`quit (${code})`);
    if (!launcher || launcher.exitCode !== null) {
        setTimeout(() => process.exit(code || 0), 200);
        return;
    }
    const timer = setTimeout(() => launcher.kill(), 5000);
    launcher.on('exit', () => clearTimeout(timer));
}

io.on('connection', (client) => {
    socket = client;
    say('launcher connected');

    client.on('createBrowserWindow', (options, loadUrl) => {
        const id = nextWindow++;
        windows.set(id, { options, loadUrl });
        say(`window ${id} opens ${loadUrl.replace('localhost', '127.0.0.1')}`);
        client.emit('BrowserWindowCreated', id);
    });
    client.on('register-browserWindow-ready-to-show', (id) => setTimeout(() => client.emit('browserWindow-ready-to-show' + id), 100));
    client.on('register-browserWindow-closed', (id) => listeners.closed.add(id));
    client.on('browserWindowRemoveMenu', (id) => say(`window ${id} menu removed`));
    client.on('browserWindowSetTitle', (id, title) => say(`window ${id} title "${title}"`));
    client.on('browserWindowShow', (id) => say(`window ${id} shown`));

    client.on('register-app-window-all-closed-event', (id) => listeners.allClosed.add(id));
    client.on('quit-app-window-all-closed-event', (quit) => { quitOnAllClosed = quit; });
    client.on('appExit', (code) => quit(code));

    client.on('register-autoUpdater-download-progress-event', (id) => {
        listeners.progress.add(id);
        say('update progress listened to');
    });
    client.on('register-autoUpdater-update-downloaded-event', (id) => {
        listeners.downloaded.add(id);
        say('update download listened to');
    });
    client.on('autoUpdaterCheckForUpdatesAndNotify', (guid) => {
        say('update check: no update');
        client.emit('autoUpdaterCheckForUpdatesAndNotifyComplete' + guid, { updateInfo: { version: '1.0.0', files: [], releaseDate: new Date().toISOString() } });
    });
    client.on('autoUpdaterQuitAndInstall', () => {
        say('quit and install the update');
        quit(0);
    });

    client.on('showOpenDialog', (window, options, guid) => {
        const filters = (options && options.filters || []).map((f) => `${f.name} (${f.extensions})`).join(', ');
        say(`open-file dialog${filters ? ' for ' + filters : ''}: type a path, or an empty line for none`);
        pendingDialog = guid;
    });
    client.on('showErrorBox', (title, content) => say(`error box "${title}": ${content}`));

    client.on('disconnect', () => say('launcher disconnected'));
});

readline.createInterface({ input: process.stdin }).on('line', (line) => {
    if (pendingDialog !== null) {
        const guid = pendingDialog;
        pendingDialog = null;
        socket.emit('showOpenDialogComplete' + guid, line.trim() ? [line.trim()] : []);
        return;
    }
    const [word, value] = line.trim().split(/\s+/);
    if (!socket) return say('no launcher connected');
    if (word === 'progress') {
        const total = 50000000;
        const transferred = Math.round(total * Number(value) / 100);
        emitAll(listeners.progress, 'autoUpdater-download-progress',
            { progress: value, percent: value, bytesPerSecond: '1048576', total: String(total), transferred: String(transferred), delta: '1048576' });
    } else if (word === 'downloaded') {
        emitAll(listeners.downloaded, 'autoUpdater-update-downloaded', { version: '1.0.1', files: [], releaseDate: new Date().toISOString() });
    } else if (word === 'close') {
        closeWindow([...windows.keys()][0]);
    } else {
        say(`unknown command "${line}"`);
    }
});

function freePort() {
    return new Promise((resolve) => {
        const probe = net.createServer().listen(0, '127.0.0.1', () => {
            const { port } = probe.address();
            probe.close(() => resolve(port));
        });
    });
}

server.listen(0, '127.0.0.1', async () => {
    const socketPort = server.address().port;
    say(`socket port ${socketPort}`);
    if (noLaunch) return;
    const webPort = await freePort();
    launcher = spawn(command[0], [...command.slice(1), `/electronPort=${socketPort}`, `/electronWebPort=${webPort}`],
        { stdio: ['ignore', 'inherit', 'inherit'], env: { ASPNETCORE_ENVIRONMENT: 'Development', ...process.env } });
    launcher.on('exit', (code) => {
        say(`launcher ended (${code})`);
        process.exit(code || 0);
    });
});
