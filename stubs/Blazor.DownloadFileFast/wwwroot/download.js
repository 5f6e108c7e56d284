// Stand-in for the Blazor.DownloadFileFast package's script: a byte array becomes a file download.
window.blazorDownloadFileFast = {
    download: function (fileName, bytes) {
        const url = URL.createObjectURL(new Blob([bytes], { type: "application/octet-stream" }));
        const link = document.createElement("a");
        link.href = url;
        link.download = fileName;
        document.body.appendChild(link);
        link.click();
        link.remove();
        URL.revokeObjectURL(url);
    }
};
