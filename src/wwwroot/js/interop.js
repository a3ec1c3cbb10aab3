// Functions the components call through IJSRuntime.

window.toastInterop = {
    // A toast in the corner for a few seconds; type is the notification type (info, success, warning, error).
    show: function (title, message, type) {
        let container = document.getElementById("toast-container");
        if (!container) {
            container = document.createElement("div");
            container.id = "toast-container";
            document.body.appendChild(container);
        }
        const toast = document.createElement("div");
        toast.className = "toast toast--" + type;
        const heading = document.createElement("div");
        heading.className = "toast-title";
        heading.textContent = title;
        const text = document.createElement("div");
        text.className = "toast-text";
        text.textContent = message;
        toast.append(heading, text);
        toast.addEventListener("click", () => toast.remove());
        container.appendChild(toast);
        setTimeout(() => toast.remove(), 5000);
    }
};

window.chatInterop = {
    scrollToBottom: function (element) {
        if (element) {
            element.scrollTop = element.scrollHeight;
        }
    }
};
